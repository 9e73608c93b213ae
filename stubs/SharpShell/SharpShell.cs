// Stand-in for SharpShell: the members the extension uses; ShowContextMenu plays Explorer's right click.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharpShell.Attributes
{
    public enum AssociationType { Directory, DirectoryBackground, Folder, FolderBackground }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        /// <summary>
        /// The association type is ignored here, while SharpShell stores it for registering the
        /// server against those shell items.
        /// </summary>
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

        // Null when no menu is shown.
        public ContextMenuStrip ShowContextMenu(IEnumerable<string> selectedItemPaths, string folderPath)
        {
            SelectedItemPaths = selectedItemPaths;
            FolderPath = folderPath;
            return CanShowMenu() ? CreateMenu() : null;
        }
    }
}
