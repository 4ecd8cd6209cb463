using AutoRobot;
using DevComponents.DotNetBar;
using Editing.Forms;
using Editing.Tools;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace RpaRobot
{
    /// <summary>
    /// The main window: the project's flows as tabs, buttons that add steps to the shown flow, save
    /// and open, the message server's address and messages, and the way to the Jianying window.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// CurrentFlow indexes ToolList by the selected tab, so the buttons need at least one flow
        /// and a selected tab; with none, SelectedIndex is -1.
        /// </summary>
        internal Engineering engineering = new Engineering();

        internal TabControl tabFlows = new TabControl { Dock = DockStyle.Fill };

        internal Label labelServer = new Label { AutoSize = true, Margin = new Padding(12, 9, 3, 3) };

        internal TextBox textMessages = new TextBox { Dock = DockStyle.Bottom, Height = 120, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        internal Button buttonClick, buttonKey, buttonApp, buttonSave, buttonOpen, buttonJianying;

        /// <summary>
        /// One for the program's life: UITool's event is static, so every live Jianyin acts on it.
        /// </summary>
        private Jianyin jianyin = null;

        public MainForm()
        {
            Size = new Size(900, 600);
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
            buttonClick = AddButton(bar, "点击工具", (s, e) => CurrentFlow().AddClickTool());
            buttonKey = AddButton(bar, "文本工具", (s, e) => CurrentFlow().AddKeyTool());
            buttonApp = AddButton(bar, "软件工具", (s, e) => CurrentFlow().AddAppTool());
            buttonSave = AddButton(bar, "保存", ButtonSave_Click);
            buttonOpen = AddButton(bar, "打开", ButtonOpen_Click);
            buttonJianying = AddButton(bar, "剪映", ButtonJianying_Click);
            bar.Controls.Add(labelServer);
            Controls.Add(tabFlows);
            Controls.Add(textMessages);
            Controls.Add(bar);
            ShowFlows();
        }

        private static Button AddButton(Control bar, string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            bar.Controls.Add(button);
            return button;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The handler is assigned, not added, so it replaces any earlier one. It is set before
            // StartServer so the first client's text is not missed.
            Server.Message_EventHandlers = Server_Message;
            // StartServer returns the address shown after the last space, as host:8888.
            labelServer.Text = "服务地址: " + Server.StartServer();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Frees the port, so after this a new connection to it is refused.
            Server.CloseServer();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Runs on the server's socket thread.
        /// </summary>
        private void Server_Message(string ServerMessages)
        {
            Log.Info(ServerMessages);
            // BeginInvoke moves the append onto the UI thread without holding up the socket
            // thread. The handle exists by then, because the server only starts in OnLoad.
            BeginInvoke(new Action(() => textMessages.AppendText(ServerMessages + Environment.NewLine)));
        }

        private FlowControl CurrentFlow()
        {
            // Tab order matches ToolList order because ShowFlows adds one tab per flow in that
            // order.
            return engineering.ToolList[tabFlows.SelectedIndex];
        }

        /// <summary>
        /// Gives each flow a tab holding its panel, and rebuilds the flow's step panels there.
        /// </summary>
        private void ShowFlows()
        {
            Text = engineering.Name;
            tabFlows.TabPages.Clear();
            foreach (FlowControl flow in engineering.ToolList)
            {
                // A new panel for each showing, including after a project is opened.
                flow.tabControlPanel = new TabControlPanel { Dock = DockStyle.Fill, AutoScroll = true };
                TabPage page = new TabPage(flow.FlowName);
                page.Controls.Add(flow.tabControlPanel);
                tabFlows.TabPages.Add(page);
                // Must come after tabControlPanel is assigned, since the step panels are rebuilt
                // into it.
                flow.AddTabControl();
            }
        }

        internal void SaveProject(string path)
        {
            using (Stream stream = File.Create(path))
            {
                // Everything reachable from engineering must be serializable. File.Create
                // truncates first, so a failed write leaves a partial file.
                new BinaryFormatter().Serialize(stream, engineering);
            }
        }

        internal void OpenProject(string path)
        {
            using (Stream stream = File.OpenRead(path))
            {
                // If reading or the cast fails, engineering and the tabs stay as they were,
                // because ShowFlows is not reached.
                engineering = (Engineering)new BinaryFormatter().Deserialize(stream);
            }
            ShowFlows();
        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "工程|*.rpa", FileName = engineering.Name })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    SaveProject(dialog.FileName);
                }
            }
        }

        private void ButtonOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "工程|*.rpa" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    OpenProject(dialog.FileName);
                }
            }
        }

        private void ButtonJianying_Click(object sender, EventArgs e)
        {
            if (jianyin == null)
            {
                jianyin = new Jianyin();
            }
            // Not modal, and owned by this window. Each click opens another window on the same
            // Jianyin.
            new JianyinForm(jianyin).Show(this);
        }
    }
}
