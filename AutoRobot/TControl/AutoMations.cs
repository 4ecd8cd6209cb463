using System;
using System.Windows.Automation;

namespace AutoRobot.TControl
{
    /// <summary>
    /// Finds the element a UiInfo describes on the desktop and clicks it.
    /// </summary>
    public class AutoMations
    {
        public bool IsClick = false;

        /// <summary>
        /// Walks the whole UI tree from the desktop; the first element with the UiInfo's name that
        /// can be invoked is clicked and IsClick set. Nothing matching leaves IsClick as it was.
        /// </summary>
        public void ForeachUI(UiInfo uiInfo)
        {
            foreach (AutomationElement element in AutomationElement.RootElement.FindAll(TreeScope.Descendants, Condition.TrueCondition))
            {
                object pattern;
                if (element.Current.Name == uiInfo.Name && element.TryGetCurrentPattern(InvokePattern.Pattern, out pattern))
                {
                    ((InvokePattern)pattern).Invoke();
                    IsClick = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// What AutoMations looks for: the name an element shows.
    /// </summary>
    [Serializable]
    public class UiInfo
    {
        public string Name;
    }
}
