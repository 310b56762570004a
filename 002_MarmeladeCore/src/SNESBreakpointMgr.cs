using System;

namespace Marmelade.Core
{
    #region Class SNESBreakpointMgr
    public partial class SNESBreakpointMgr : BreakpointMgr
    {
        private Memory[] mMem;
        private Breakpoint[] mBreakpoints;

        /// <summary>
        /// Stores the caller's array without copying it, then rebuilds the break map, so later
        /// edits to the array are not seen until this is called again.
        /// </summary>
        public override void SetBreakpoint(Breakpoint[] _Breakpoints)
        {
            mBreakpoints = _Breakpoints;
            UpdateBreakMap();
        }
        public override Breakpoint[] GetBreakpoint()
        {
            return mBreakpoints;
        }
    }
    #endregion
}
