using System;


namespace Marmelade.Core
{
    public partial class MDBreakpointMgr : BreakpointMgr
    {
        private Memory[] mMem;
        private Breakpoint[] mBreakpoints;

        /// <summary>
        /// _Mem is the emulator's memory list; a breakpoint's zone is found in it by reference.
        /// </summary>
        public MDBreakpointMgr(Memory[] _Mem)
        {
            mMem = _Mem;
        }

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

        /// <summary>
        /// Builds one break map per memory (one byte per position: 1 exec, 2 read, 4 write) from
        /// the enabled breakpoints, Start to End inclusive, and hands each to the core.
        /// </summary>
        private unsafe void UpdateBreakMap()
        {
            for (uint uiMem = 0; uiMem < mMem.Length; uiMem++)
            {
                byte[] pMap = new byte[mMem[uiMem].GetSize()];

                if (mBreakpoints != null)
                {
                    foreach (Breakpoint pBreak in mBreakpoints)
                    {
                        if (!pBreak.Enabled || pBreak.Zone != mMem[uiMem])
                            continue;

                        byte uiFlags = (byte)((pBreak.Exec ? 1 : 0) | (pBreak.Read ? 2 : 0) | (pBreak.Write ? 4 : 0));
                        for (uint uiPos = pBreak.Start; uiPos <= pBreak.End && uiPos < pMap.Length; uiPos++)
                            pMap[uiPos] |= uiFlags;
                    }
                }

                fixed (byte* pData = pMap)
                {
                    Gens.debug_set_breakmap(uiMem, pData);
                }
            }
        }
    }
}
