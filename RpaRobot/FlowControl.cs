using RpaRobot.AutoTools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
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
            // Step ID is the next above the highest in use, so no two steps share one after a
            // removal; a new step is placed below the others.
            UICtrl uictrl = new MouseTool(NextID(), "点击工具", "Click");
            ClickToolF ctool = new ClickToolF(uictrl);
            ctool.Top = NextTop();
            ctool.Tool_Event += ClickTool_Tool_Event;
            ToolList.Add(ctool);
            UICtrlList.Add(uictrl);
            // tabControlPanel must be set before any Add method is called.
            this.tabControlPanel.Controls.Add(ctool);
        }

        public void AddKeyTool()
        {
            UICtrl uictrl = new MouseTool(NextID(), "文本工具", "Keyboard");
            keyboardF ctool = new keyboardF(uictrl);
            ctool.Top = NextTop();
            ctool.Tool_Event += ClickTool_Tool_Event;
            ToolList.Add(ctool);
            UICtrlList.Add(uictrl);
            this.tabControlPanel.Controls.Add(ctool);
        }

        public void AddAppTool()
        {
            UICtrl uictrl = new StartApp(NextID(), "软件工具", "APP");
            AppToolF ctool = new AppToolF(uictrl);
            ctool.Top = NextTop();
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
                ToolF parent = null;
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
                parent.Tool_Event += ClickTool_Tool_Event;
                this.tabControlPanel.Controls.Add(parent);
                ToolList.Add(parent);
            }
        }

        private int NextID()
        {
            return UICtrlList.Count == 0 ? 1 : UICtrlList.Max(u => u.ID) + 1;
        }

        private int NextTop()
        {
            return ToolList.Count == 0 ? 0 : ToolList.Max(t => t.Bottom) + 6;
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
                        parent.Dispose();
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
