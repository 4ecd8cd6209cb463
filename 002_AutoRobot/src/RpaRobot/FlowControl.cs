using RpaRobot.AutoTools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AutoRobot;
using RpaRobot.UITools;
using DevComponents.DotNetBar;

namespace RpaRobot
{
    /// <summary>
    /// 流程控制
    /// </summary>
    [Serializable]
    public class FlowControl
    {
        [NonSerialized]
        public TabControlPanel tabControlPanel;
        public int ID = 1;
        public string FlowName = "流程1";
        [NonSerialized]
        public List<UserControl> ToolList = null;
        /// <summary>
        /// Serialized with the project, unlike ToolList and the tab panel, so the panels are
        /// rebuilt from this list after loading.
        /// </summary>
        public List<UICtrl> UICtrlList = null;

        public FlowControl()
        {
            ToolList = new List<UserControl>();
            UICtrlList = new List<UICtrl>();
        }

        public void AddClickTool()
        {
            // Step ID is the current count plus one, so after a removal a new step can reuse an ID
            // still held by another step.
            UICtrl uictrl = new MouseTool(ToolList.Count + 1, "点击工具", "Click");
            ClickToolF ctool = new ClickToolF(uictrl);
            ctool.Tool_Event += ClickTool_Tool_Event;
            ToolList.Add(ctool);
            UICtrlList.Add(uictrl);
            // tabControlPanel must be set before any Add method is called.
            this.tabControlPanel.Controls.Add(ctool);
        }

        public void AddKeyTool()
        {
            UICtrl uictrl = new MouseTool(ToolList.Count + 1, "文本工具", "Keyboard");
            keyboardF ctool = new keyboardF(uictrl);
            ctool.Tool_Event += ClickTool_Tool_Event;
            ToolList.Add(ctool);
            UICtrlList.Add(uictrl);
            this.tabControlPanel.Controls.Add(ctool);
        }

        public void AddAppTool()
        {
            UICtrl uictrl = new StartApp(ToolList.Count + 1, "软件工具", "APP");
            AppToolF ctool = new AppToolF(uictrl);
            ctool.Tool_Event += ClickTool_Tool_Event;
            ToolList.Add(ctool);
            UICtrlList.Add(uictrl);
            this.tabControlPanel.Controls.Add(ctool);
        }

        /// <summary>
        /// Rebuilds panels from UICtrlList, keeping both lists in the same order; an unknown
        /// DevType leaves parent null and fails at the Location line.
        /// </summary>
        public void AddTabControl()
        {
            ToolList = new List<UserControl>();
            foreach (UICtrl uictrl in UICtrlList)
            {
                // Restored panels are not subscribed to Tool_Event, so their Remove requests are
                // ignored.
                UserControl parent = null;
                if (uictrl.DevType == "Click")
                {
                    parent = new ClickToolF(uictrl);
                }
                if (uictrl.DevType == "Keyboard")
                {
                    parent = new keyboardF(uictrl);
                }
                if (uictrl.DevType == "APP")
                {
                    parent = new AppToolF(uictrl);
                }
                parent.Location = new System.Drawing.Point(uictrl.LX, uictrl.LY);
                this.tabControlPanel.Controls.Add(parent);
                ToolList.Add(parent);
            }
        }
        //工具发生关闭事件，将该工具从tabcontrol中删除
        private void ClickTool_Tool_Event(string mess, int ID, string TName)
        {
            if (mess == "Remove")
            {
                // ToolList and UICtrlList are index-aligned, so the matching index removes both
                // the panel and its data; only the first matching ID is removed.
                for (int i = 0; i < UICtrlList.Count; i++)
                {
                    UICtrl uICtrl = UICtrlList[i];
                    if (uICtrl.ID == ID)
                    {
                        UserControl parent = ToolList[i];
                        this.tabControlPanel.Controls.Remove(parent);
                        ToolList.RemoveAt(i);
                        UICtrlList.RemoveAt(i);
                        GC.Collect();
                        break;
                    }
                }
            }
        }
    }
}
