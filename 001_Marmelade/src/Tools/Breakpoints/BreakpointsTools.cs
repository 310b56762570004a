using Marmelade.Core;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Marmelade.Tools.Breakpoints
{
    //Event lorsque les breakpoint change
    public delegate void EventBreakpointsChange();
}
