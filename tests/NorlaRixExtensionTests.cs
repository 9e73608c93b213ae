/*
 * Tests NorlaRixExtension against a fake service on loopback port 9015. Each test starts a
 * one-shot listener with Serve, calls the extension, then checks the request text that the
 * listener captured. Serve must run before the extension call so the port is already listening. A
 * null capture means nothing connected within one second.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using DorraRel;
using Xunit;

namespace Tests
{
    public class NorlaRixExtensionTests
    {
        [Fact]
        public void MarkedFolderGetsTheItemAndItsClickOpensTheACL()
        {
            Task<string> asked = Serve("true");
            ContextMenuStrip menu = new NorlaRixExtension().ShowContextMenu(new[] { "/data/a" }, "/data");
            // Result blocks until the fake service has read one request or its one-second wait has
            // ended.
            Assert.Equal("is_acl?/data/a", asked.Result);
            Assert.Equal("Modify NorlaRix ACL Permissions", menu.Items[0].Text);
            // The first listener stops after one connection, so the click needs a fresh one.
            Task<string> opened = Serve("");
            menu.Items[0].PerformClick();
            Assert.Equal("open_acl?/data/a", opened.Result);
        }

        [Fact]
        public void BackgroundAsksAboutTheOpenFolderAndFalseGivesNoMenu()
        {
            Task<string> asked = Serve("false");
            Assert.Null(new NorlaRixExtension().ShowContextMenu(new string[0], "/data"));
            Assert.Equal("is_acl?/data", asked.Result);
        }

        [Fact]
        public void SeveralItemsOrNoServiceGiveNoMenu()
        {
            Task<string> asked = Serve("true");
            Assert.Null(new NorlaRixExtension().ShowContextMenu(new[] { "/data/a", "/data/b" }, "/data"));
            // With two selected items the test expects no contact with the service, so the poll
            // times out and yields null.
            Assert.Null(asked.Result);
            Assert.Null(new NorlaRixExtension().ShowContextMenu(new[] { "/data/a" }, "/data"));
            // This listener queues connections but never accepts or answers them, and a null menu
            // is still expected.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 9015);
            silent.Start();
            Assert.Null(new NorlaRixExtension().ShowContextMenu(new[] { "/data/a" }, "/data"));
            silent.Stop();
        }

        // Plays the service on its own thread: the request, or null after 1 s.
        private static Task<string> Serve(string reply)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 9015);
            listener.Start();
            return Task.Run(() =>
            {
                string request = null;
                // Poll takes microseconds, so 1000000 waits one second for a pending connection.
                if (listener.Server.Poll(1000000, SelectMode.SelectRead))
                {
                    TcpClient client = listener.AcceptTcpClient();
                    byte[] buf = new byte[1024];
                    request = Encoding.UTF8.GetString(buf, 0, client.GetStream().Read(buf, 0, buf.Length));
                    client.GetStream().Write(Encoding.UTF8.GetBytes(reply), 0, reply.Length);
                    client.Close();
                }
                listener.Stop();
                return request;
            });
        }
    }
}
