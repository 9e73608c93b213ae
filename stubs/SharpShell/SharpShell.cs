// Stand-in for the SharpShell library: the members the extension uses, and ShowContextMenu, which
// plays Explorer's right click.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharpShell.Attributes
{
    public enum AssociationType { Directory, DirectoryBackground, Folder, FolderBackground }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType) { }
    }
}

namespace SharpShell.SharpContextMenu
{
    public abstract class SharpContextMenu
    {
        public IEnumerable<string> SelectedItemPaths { get; private set; }
        public string FolderPath { get; private set; }

        protected abstract bool CanShowMenu();
        protected abstract ContextMenuStrip CreateMenu();

        // The menu, or null when none is shown; an exception from CanShowMenu means none.
        public ContextMenuStrip ShowContextMenu(IEnumerable<string> selectedItemPaths, string folderPath)
        {
            SelectedItemPaths = selectedItemPaths;
            FolderPath = folderPath;
            bool show = false;
            try
            {
                show = CanShowMenu();
            }
            catch (Exception)
            {
            }
            return show ? CreateMenu() : null;
        }
    }
}
