using RpaRobot.AutoTools;
using System.Drawing;
using System.Windows.Forms;

namespace RpaRobot.UITools
{
    /// <summary>
    /// The panel of one step: its ID and name, and a close button that asks the flow to remove it.
    /// Dragging the panel moves it, and its place is kept in the step's LX, LY.
    /// </summary>
    public class ToolF : UserControl
    {
        public delegate void Tool_EventHandler(string mess, int ID, string TName);

        public event Tool_EventHandler Tool_Event;

        internal UICtrl uICtrl = null;

        internal Button buttonClose = new Button();

        private Point downPoint;

        public ToolF(UICtrl uictrl)
        {
            uICtrl = uictrl;
            Size = new Size(260, 34);
            BorderStyle = BorderStyle.FixedSingle;
            Label label = new Label { Text = uictrl.ID + "  " + uictrl.TName, Location = new Point(6, 8), AutoSize = true };
            buttonClose.Text = "X";
            buttonClose.Size = new Size(28, 26);
            buttonClose.Location = new Point(226, 3);
            // Only reports the ID and TName; the flow does the removing, so IDs must be unique
            // within a flow.
            buttonClose.Click += (s, e) => Tool_Event?.Invoke("Remove", uICtrl.ID, uICtrl.TName);
            Controls.Add(label);
            Controls.Add(buttonClose);
            // The label covers part of the panel and would otherwise take the mouse events, so a
            // drag starting on it would do nothing.
            foreach (Control control in new Control[] { this, label })
            {
                // Grab point in the pressed control's coordinates. Mouse capture keeps later moves
                // on that same control, so the offsets agree.
                control.MouseDown += (s, e) => downPoint = e.Location;
                control.MouseMove += (s, e) =>
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        // Example: panel at (10,10), grabbed at (5,5), mouse moves to (15,8), so
                        // the panel goes to (20,13) and the grab point is back under the cursor.
                        Location = new Point(Left + e.X - downPoint.X, Top + e.Y - downPoint.Y);
                    }
                };
            }
            // Any move, by dragging or set in code, is written back to the step, so a save keeps
            // the place.
            LocationChanged += (s, e) =>
            {
                uICtrl.LX = Left;
                uICtrl.LY = Top;
            };
        }
    }

    public class ClickToolF : ToolF
    {
        public ClickToolF(UICtrl uictrl) : base(uictrl)
        {
        }
    }

    public class keyboardF : ToolF
    {
        public keyboardF(UICtrl uictrl) : base(uictrl)
        {
        }
    }

    public class AppToolF : ToolF
    {
        public AppToolF(UICtrl uictrl) : base(uictrl)
        {
        }
    }
}
