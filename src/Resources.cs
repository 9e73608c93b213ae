/*
 * Builds a new 16x16 logo bitmap from an embedded resource on each read.
 */
using System.Drawing;

namespace DorraRel
{
    internal static class Resources
    {
        internal static Image NorlaRix_logo_16x16 => new Bitmap(typeof(Resources), "NorlaRix_logo_16x16.png");
    }
}
