using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;
using System.Net.Sockets;
using System.Text;

namespace DorraRel
{
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.Directory)]
    [COMServerAssociation(AssociationType.DirectoryBackground)]
    [COMServerAssociation(AssociationType.Folder)]
    [COMServerAssociation(AssociationType.FolderBackground)]
    public class NorlaRixExtension : SharpContextMenu
    {
        /// <summary>
        /// Created in the constructor and closed by CanShowMenu on both of its connecting paths.
        /// </summary>
        private TcpClient dllClient;
        /// <summary>
        /// Written by CanShowMenu and read later by MessageESC, so the click acts on whatever path
        /// the last menu check chose.
        /// </summary>
        private string selectedPath = "";
        private static readonly String ESCAddr = "127.0.0.1";
        private static readonly int ESCPort = 9015;
        private static readonly int TimeoutMS = 100;
        /// <summary>
        /// The path is inserted as is, so C:\Data becomes is_acl?C:\Data.
        /// </summary>
        private static readonly String IsACLCmd = "is_acl?{0}";
        private static readonly String OpenACLCmd = "open_acl?{0}";

        public NorlaRixExtension()
        {
            dllClient = SetupTcpClient();
        }

        protected override bool CanShowMenu()
        {
            List<String> selectedPaths = new List<string>(SelectedItemPaths);
            if (selectedPaths.Count == 1)
            {
                selectedPath = selectedPaths[0];
            }
            else if (selectedPaths.Count == 0)
            {
                // With nothing selected, for example a right-click on a folder background, the
                // open folder becomes the target.
                selectedPath = FolderPath;
            }
            else
            {
                // With two or more items selected there is no menu and nothing is sent.
                return false;
            }
            if (TryConnectToESC(dllClient))
            {
                bool isACL = false;
                byte[] req = Encoding.UTF8.GetBytes(string.Format(IsACLCmd, selectedPath));
                NetworkStream clientStream = dllClient.GetStream();
                clientStream.Write(req, 0, req.Length);
                byte[] buf = new byte[dllClient.ReceiveBufferSize];
                int read = 0;
                try
                {
                    // One Read call takes the whole reply; a receive timeout throws IOException,
                    // which leaves read at 0 so the menu stays hidden.
                    read = clientStream.Read(buf, 0, buf.Length);
                }
                catch (IOException)
                {
                }
                if (read > 0)
                {
                    // bool.Parse accepts only "True" or "False", ignoring case and surrounding
                    // whitespace, and throws on any other reply.
                    isACL = bool.Parse(Encoding.UTF8.GetString(buf, 0, read));
                }
                dllClient.Close();
                return isACL;
            }
            dllClient.Close();
            return false;
        }

        protected override ContextMenuStrip CreateMenu()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            
            ToolStripMenuItem menuItem = new ToolStripMenuItem();
            menuItem.Text = "Modify NorlaRix ACL Permissions";
            menuItem.Image = Resources.NorlaRix_logo_16x16;
            menuItem.Click += MessageESC;
            menu.Items.Add(menuItem);

            return menu;
        }

        private void MessageESC(object sender, EventArgs e)
        {
            TcpClient client = SetupTcpClient();
            if (TryConnectToESC(client))
            {
                byte[] data = Encoding.UTF8.GetBytes(string.Format(OpenACLCmd, selectedPath));
                // The request is only written; no reply is read.
                client.GetStream().Write(data, 0, data.Length);
            }
            client.Close();
        }

        private static bool TryConnectToESC(TcpClient client)
        {
            try
            {
                // Wait returns false when the connection is not made within 100 ms, and a failed
                // connection surfaces as an AggregateException.
                return client.ConnectAsync(ESCAddr, ESCPort).Wait(TimeoutMS);
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        private static TcpClient SetupTcpClient()
        {
            return new TcpClient()
            {
                SendTimeout = TimeoutMS,
                ReceiveTimeout = TimeoutMS
            };
        }
    }
}
