// Stand-in for the NorlaRix service: the folders given as arguments are marked.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace NorlaRixService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 9015);
            listener.Start();
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    byte[] buf = new byte[1024];
                    string[] request = Encoding.UTF8.GetString(buf, 0, client.GetStream().Read(buf, 0, buf.Length)).Split('?');
                    if (request[0] == "is_acl")
                    {
                        byte[] reply = Encoding.UTF8.GetBytes((Array.IndexOf(args, request[1]) >= 0).ToString());
                        client.GetStream().Write(reply, 0, reply.Length);
                    }
                    else
                    {
                        Console.WriteLine("Opening the ACL permissions of " + request[1]);
                    }
                }
            }
        }
    }
}
