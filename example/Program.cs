// Plays Explorer: the arguments are the selected paths, none means the folder's background.
using System;
using System.Windows.Forms;
using DorraRel;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ContextMenuStrip menu = new NorlaRixExtension().ShowContextMenu(args, Environment.CurrentDirectory);
            Console.WriteLine(menu == null ? "No menu is shown." : menu.Items[0].Text);
            menu?.Items[0].PerformClick();
        }
    }
}
