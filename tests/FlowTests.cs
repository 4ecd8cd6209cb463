using RpaRobot;
using RpaRobot.UITools;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AutoRobot.Tests
{
    public class FlowTests
    {
        /// <summary>
        /// Closes through the panel's own button, as a user would.
        /// </summary>
        private static void CloseStep(FlowControl flow, int index)
        {
            ((ToolF)flow.ToolList[index]).buttonClose.PerformClick();
        }

        private static void AssertPanelsMatch(FlowControl flow)
        {
            // The tab panel must hold exactly the panels in ToolList, in the same order.
            Assert.Equal(flow.ToolList, flow.tabControlPanel.Controls.Cast<Control>());
            // Each panel's step must be the step at the same index in UICtrlList.
            Assert.Equal(flow.UICtrlList, flow.ToolList.Select(t => ((ToolF)t).uICtrl));
        }

        [Fact]
        public void StepsOfEachKindAreAddedBelowAndClosedOneByOne()
        {
            MainForm form = new MainForm();
            try
            {
                form.Show();
                form.buttonClick.PerformClick();
                form.buttonKey.PerformClick();
                form.buttonApp.PerformClick();
                FlowControl flow = form.engineering.ToolList[0];
                Assert.Equal(new[] { "Click", "Keyboard", "APP" }, flow.UICtrlList.Select(u => u.DevType));
                // Each new step is placed below the previous one without overlapping it.
                Assert.True(flow.ToolList[0].Bottom < flow.ToolList[1].Top && flow.ToolList[1].Bottom < flow.ToolList[2].Top);
                AssertPanelsMatch(flow);

                // After a removal a new step must not share an ID with another: closing it closes it alone.
                CloseStep(flow, 0);
                form.buttonClick.PerformClick();
                // Index 2 is the step just added; if its ID matched the Keyboard or APP step, that
                // step would be removed too.
                CloseStep(flow, 2);
                Assert.Equal(new[] { "Keyboard", "APP" }, flow.UICtrlList.Select(u => u.DevType));
                AssertPanelsMatch(flow);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void ReopenedProjectShowsStepsInPlaceAndTheyStillClose()
        {
            string path = Path.Combine(Ui.TempDir(), "p.rpa");
            MainForm form = new MainForm();
            try
            {
                form.Show();
                form.buttonClick.PerformClick();
                form.buttonApp.PerformClick();
                // The move reaches the step's LX, LY through LocationChanged, so the saved file
                // holds it.
                form.engineering.ToolList[0].ToolList[1].Location = new Point(120, 80);
                form.SaveProject(path);
                // Added after saving, so it must be gone once the file is opened.
                form.buttonKey.PerformClick();

                form.OpenProject(path);
                FlowControl flow = form.engineering.ToolList[0];
                Assert.Equal(new[] { "Click", "APP" }, flow.UICtrlList.Select(u => u.DevType));
                Assert.Equal(new Point(120, 80), flow.ToolList[1].Location);
                AssertPanelsMatch(flow);
                // The tab must show the panel the reopened flow now holds.
                Assert.Same(flow.tabControlPanel, form.tabFlows.TabPages[0].Controls[0]);

                CloseStep(flow, 1);
                Assert.Equal(new[] { "Click" }, flow.UICtrlList.Select(u => u.DevType));
                AssertPanelsMatch(flow);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
