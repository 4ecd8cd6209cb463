using System;

namespace RpaRobot.AutoTools
{
    /// <summary>
    /// One step of a flow as it is saved with the project; FlowControl rebuilds its panel from
    /// DevType and places it at LX, LY.
    /// </summary>
    [Serializable]
    public class UICtrl
    {
        public int ID;
        public string TName;
        public string DevType;
        public int LX;
        public int LY;

        public UICtrl(int ID, string TName, string DevType)
        {
            this.ID = ID;
            this.TName = TName;
            this.DevType = DevType;
        }
    }

    [Serializable]
    public class MouseTool : UICtrl
    {
        public MouseTool(int ID, string TName, string DevType) : base(ID, TName, DevType)
        {
        }
    }

    [Serializable]
    public class StartApp : UICtrl
    {
        public StartApp(int ID, string TName, string DevType) : base(ID, TName, DevType)
        {
        }
    }
}
