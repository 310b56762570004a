using System;


namespace Marmelade.Core
{
    public partial class MDBreakpointMgr : BreakpointMgr
    {
        private Memory[] mMem;
        private Breakpoint[] mBreakpoints;

        /// <summary>
        /// Replaces the whole breakpoint set and rebuilds the break map straight away so the two
        /// stay in step.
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
}
