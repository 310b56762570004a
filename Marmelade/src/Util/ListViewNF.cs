using System;
using System.Windows.Forms;

namespace Marmelade.Util
{
    /// <summary>
    /// "No-Flicker" ListView: drawn through a back buffer, so refreshing its rows on every break
    /// does not flicker.
    /// </summary>
    public class ListViewNF : ListView
    {
        public ListViewNF()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            this.DoubleBuffered = true;
        }
    }
}
