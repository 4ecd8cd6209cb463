// Stand-in for Windows UI Automation (System.Windows.Automation), which Mono does not have. Only
// the members AutoMations calls. The desktop is this process's open forms and their controls; an
// element's Name is its control's Text, and a button's Invoke clicks it on the button's own thread.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace System.Windows.Automation
{
    public enum TreeScope
    {
        Descendants = 4,
    }

    public class Condition
    {
        public static readonly Condition TrueCondition = new Condition();
    }

    public class AutomationPattern
    {
    }

    public class InvokePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern();

        private readonly Control control;

        internal InvokePattern(Control control)
        {
            this.control = control;
        }

        public void Invoke()
        {
            control.Invoke((MethodInvoker)((IButtonControl)control).PerformClick);
        }
    }

    public class AutomationElementCollection : IEnumerable
    {
        private readonly List<AutomationElement> elements;

        internal AutomationElementCollection(List<AutomationElement> elements)
        {
            this.elements = elements;
        }

        public IEnumerator GetEnumerator()
        {
            return elements.GetEnumerator();
        }
    }

    public class AutomationElement
    {
        public struct AutomationElementInformation
        {
            public string Name { get; internal set; }
        }

        /// <summary>The desktop: its children are the process's open forms.</summary>
        public static AutomationElement RootElement
        {
            get { return new AutomationElement(null); }
        }

        private readonly Control control;

        private AutomationElement(Control control)
        {
            this.control = control;
        }

        public AutomationElementInformation Current
        {
            get { return new AutomationElementInformation { Name = control == null ? "" : control.Text }; }
        }

        /// <summary>Only the whole subtree below this element with no filter is needed.</summary>
        public AutomationElementCollection FindAll(TreeScope scope, Condition condition)
        {
            List<AutomationElement> found = new List<AutomationElement>();
            AddDescendants(found);
            return new AutomationElementCollection(found);
        }

        private void AddDescendants(List<AutomationElement> found)
        {
            ICollection children = control == null ? (ICollection)Application.OpenForms : control.Controls;
            foreach (Control child in new ArrayList(children))
            {
                AutomationElement element = new AutomationElement(child);
                found.Add(element);
                element.AddDescendants(found);
            }
        }

        public bool TryGetCurrentPattern(AutomationPattern pattern, out object patternObject)
        {
            patternObject = pattern == InvokePattern.Pattern && control is IButtonControl ? new InvokePattern(control) : null;
            return patternObject != null;
        }
    }
}
