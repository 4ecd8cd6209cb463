// Stand-in for DevComponents DotNetBar's TabControlPanel (DotNetBar is not on NuGet): the project
// only adds and removes step panels on it, so a plain Panel serves.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class TabControlPanel : Panel
    {
    }
}
