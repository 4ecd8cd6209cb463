using AutoRobot.Tool;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AutoRobot.Tests
{
    public class ToolTests
    {
        [Fact]
        public void ConfigValuesReadBackDefaultAndAreDeletedByKeyAndSection()
        {
            IniFile.WriteString("TestA", "Name", "值 1");
            IniFile.WriteInt("TestA", "Count", 42);
            IniFile.IniWriteValue("TestB", "Other", "x");
            // The INI file lives beside the executable.
            Assert.True(File.Exists(Path.Combine(Application.StartupPath, "Config.ini")));
            Assert.Equal("值 1", IniFile.ReadString("TestA", "Name", "d"));
            Assert.Equal(42, IniFile.ReadInt("TestA", "Count", 0));
            Assert.Equal("d", IniFile.ReadString("TestA", "Missing", "d"));

            // With a key given, only that key is removed; reading it then gives an empty string.
            IniFile.DeleteSection("TestA", "Name");
            Assert.Equal("", IniFile.IniReadValue("TestA", "Name"));
            Assert.Equal(42, IniFile.ReadInt("TestA", "Count", 0));
            // Without a key the whole section goes, so ReadInt falls back to its default of -1.
            IniFile.DeleteSection("TestA");
            Assert.Equal(-1, IniFile.ReadInt("TestA", "Count", -1));
            Assert.Equal("x", IniFile.IniReadValue("TestB", "Other"));
            IniFile.DeleteSection("TestB");
        }

        [Fact]
        public void FolderIsCopiedAsSubfolderOfTheTargetAndDeletedWithItsContents()
        {
            string root = Ui.TempDir();
            string source = Path.Combine(root, "src");
            IniFile.CreateFolder(Path.Combine(source, "sub", "deep"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "A");
            File.WriteAllText(Path.Combine(source, "sub", "deep", "b.txt"), "B");
            string target = Path.Combine(root, "dst");
            IniFile.CreateFolder(target);

            // The source folder itself becomes a subfolder of the target, rather than its contents
            // being merged in; Single checks that nothing else was copied.
            IniFile.CopyFolder(source, target);
            Assert.Equal("A", File.ReadAllText(Path.Combine(target, "src", "a.txt")));
            Assert.Equal("B", File.ReadAllText(Path.Combine(target, "src", "sub", "deep", "b.txt")));
            Assert.Single(Directory.GetFileSystemEntries(target));

            // Removes the folder along with its files and subfolders.
            IniFile.DeleteDir(target);
            Assert.False(Directory.Exists(target));
        }

        [Fact]
        public void LogLineAppearsInTheDaysFile()
        {
            string text = "warned " + Guid.NewGuid();
            Log.Warning(text);
            Assert.True(Ui.Pump(() => Ui.TodaysLog().Contains(" [Warning] " + text)));

            // While the day's file cannot be opened its lines are lost, but the logger goes on.
            string file = Ui.TodaysLogFile();
            File.Move(file, file + ".kept");
            // A directory with the log file's name makes opening the file fail.
            Directory.CreateDirectory(file);
            Log.Info("lost");
            // Gives the logger time to try, and fail, to write "lost".
            Ui.Pump(() => false, 0.5);
            Directory.Delete(file);
            File.Move(file + ".kept", file);
            // Written after the file is restored, to show the logger kept running.
            Log.Error(text);
            Assert.True(Ui.Pump(() => Ui.TodaysLog().Contains(" [Error] " + text)));
        }

        [Fact]
        public void WebCallsPostToTheConfiguredAddressesAndFailuresGiveNull()
        {
            // Port 0 picks a free port, which is released so HttpListener can take it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            IniFile.WriteString("Config", "PostUrl", url + "post");
            IniFile.WriteString("Config", "GetUserDateUrl", url + "user");
            IniFile.WriteString("Config", "SendUserMessUrl", url + "mess");
            JObject content = new JObject { ["name"] = "张三" };
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                Thread answers = new Thread(() =>
                {
                    // Exactly three requests, one for each call below.
                    for (int i = 0; i < 3; i++)
                    {
                        HttpListenerContext context = listener.GetContext();
                        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        // The reply echoes the path and the body, so a test can tell which address
                        // was called and what was sent.
                        byte[] reply = Encoding.UTF8.GetBytes("{\"path\":\"" + context.Request.Url.AbsolutePath + "\",\"got\":" + body + "}");
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                });
                answers.Start();
                // The Chinese name survives the round trip only if the body is sent as UTF-8,
                // which is how the listener reads it.
                Assert.Equal("张三", (string)WebApi.Post(content)["got"]["name"]);
                Assert.Equal("/user", (string)WebApi.GetUserDate(content)["path"]);
                Assert.Equal("/mess", (string)WebApi.SendUserMess(content)["path"]);
                Assert.True(answers.Join(5000));
            }

            // Only log text written after this point is searched.
            int logged = Ui.TodaysLog().Length;
            // The listener is closed, so the call fails, returns null, and logs the method's
            // signature.
            Assert.Null(WebApi.GetUserDate(content));
            Assert.True(Ui.Pump(() => Ui.TodaysLog().Substring(logged).Contains(" GetUserDate(JObject content)")));
            // With PostUrl removed, Post also returns null.
            IniFile.DeleteSection("Config", "PostUrl");
            Assert.Null(WebApi.Post(content));
        }

        [Fact]
        public void KeyPressReachesTheFocusedTextBox()
        {
            TextBox box = new TextBox { Location = new Point(10, 10), Width = 200 };
            Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(300, 300) };
            form.Controls.Add(box);
            try
            {
                form.Show();
                box.Focus();
                Cursor.Position = box.PointToScreen(new Point(20, 5));
                // Lets the form show and take focus before the keys are sent.
                Ui.Pump(() => false, 0.5);
                // Windows virtual-key codes for A and 1. Without Shift they type "a1".
                InputLan.SendKey(0x41);
                InputLan.SendKey(0x31);
                Assert.True(Ui.Pump(() => box.Text == "a1"), box.Text);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
