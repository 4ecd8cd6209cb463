using RpaRobot.AutoTools;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace RpaRobot
{
    [Serializable]
    public class Engineering
    {
        /// <summary>
        /// Every new project starts with one flow, and its name is recorded in NameList alongside
        /// it.
        /// </summary>
        public Engineering()
        {
            FlowControl flow1 = new FlowControl();
            NameList.Add(flow1.FlowName);
            ToolList.Add(flow1);
        }

        public string Name = "新的工程";
        public List<FlowControl> ToolList = new List<FlowControl>();
        public List<string> NameList = new List<string>();
    }
}
