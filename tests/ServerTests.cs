using RpaRobot;
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace AutoRobot.Tests
{
    public class ServerTests
    {
        [Fact]
        public void ClientTextIsShownAndLoggedAndTheReplyReachesTheClient()
        {
            MainForm form = new MainForm();
            string host;
            try
            {
                form.Show();
                // The label reads "服务地址: host:8888"; the address is the part after the last space.
                string address = form.labelServer.Text.Split(' ').Last();
                Assert.EndsWith(":8888", address);
                host = address.Split(':')[0];
                using (TcpClient client = new TcpClient(host, 8888))
                {
                    NetworkStream stream = client.GetStream();
                    string hello = "hello " + Guid.NewGuid();
                    // ASCII keeps the text one byte per character, which the GUID text allows.
                    byte[] text = Encoding.ASCII.GetBytes(hello);
                    stream.Write(text, 0, text.Length);
                    Assert.True(Ui.Pump(() => form.textMessages.Text.Contains(hello)));
                    Assert.True(Ui.Pump(() => Ui.TodaysLog().Contains("[Info] " + hello)));

                    Server.SendMessage("reply");
                    byte[] buffer = new byte[64];
                    stream.ReadTimeout = 5000;
                    // A short reply arrives in one Read. The 5 s timeout turns a missing reply
                    // into an IOException instead of a hang.
                    Assert.Equal("reply", Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));

                    // Once the client closes its side, the server releases the connection.
                    client.Client.Shutdown(SocketShutdown.Send);
                    // Read returns 0 only once the server has closed its side.
                    Assert.Equal(0, stream.Read(buffer, 0, buffer.Length));
                }
            }
            finally
            {
                form.Close();
            }
            // Closing the form stops the server, so nothing listens on 8888 any more.
            Assert.Throws<SocketException>(() => new TcpClient(host, 8888));
        }
    }
}
