using System;
using System.Windows.Forms;

namespace Marmelade.Util
{
    /// <summary>
    /// A track bar whose range and value are uint. The TrackBar underneath holds int, so a value
    /// past int.MaxValue is taken as int.MaxValue. Setting Value from code raises ValueChanged
    /// when it changes, as TrackBar does.
    /// </summary>
    public class TrackBarEx : TrackBar
    {
        public new uint Minimum
        {
            get { return (uint)base.Minimum; }
            set { base.Minimum = ToInt(value); }
        }

        public new uint Maximum
        {
            get { return (uint)base.Maximum; }
            set { base.Maximum = ToInt(value); }
        }

        public new uint Value
        {
            get { return (uint)base.Value; }
            set { base.Value = ToInt(value); }
        }

        private static int ToInt(uint _uiValue)
        {
            return (int)Math.Min(_uiValue, (uint)int.MaxValue);
        }
    }
}
