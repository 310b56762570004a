using System;

namespace Marmelade.Core
{
    #region Class SNESBreakpointMgr
    public partial class SNESBreakpointMgr : BreakpointMgr
    {
        private Memory[] mMem;
        private Breakpoint[] mBreakpoints;

        private const Byte SNES_BREAK_EXEC = 1;
        private const Byte SNES_BREAK_READ = 2;
        private const Byte SNES_BREAK_WRITE = 4;

        /// <summary>
        /// The memories in core id order: index i is the core's memory i.
        /// </summary>
        public SNESBreakpointMgr(Memory[] _Mem)
        {
            mMem = _Mem;
        }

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

        /// <summary>
        /// Builds one byte per address of each memory (exec, read and write bits of the enabled
        /// breakpoints over their inclusive ranges) and hands it to the core; a memory without
        /// breakpoints gets no map.
        /// </summary>
        private unsafe void UpdateBreakMap()
        {
            for (UInt32 uiMem = 0; uiMem < mMem.Length; ++uiMem)
            {
                Byte[] aMap = null;

                if (mBreakpoints != null)
                {
                    foreach (Breakpoint pBreak in mBreakpoints)
                    {
                        if (!pBreak.Enabled || pBreak.Zone != mMem[uiMem])
                            continue;

                        if (aMap == null)
                            aMap = new Byte[mMem[uiMem].GetSize()];

                        Byte uiBits = (Byte)((pBreak.Exec ? SNES_BREAK_EXEC : 0) | (pBreak.Read ? SNES_BREAK_READ : 0) | (pBreak.Write ? SNES_BREAK_WRITE : 0));
                        for (UInt32 ui = Math.Min(pBreak.Start, pBreak.End); ui <= Math.Max(pBreak.Start, pBreak.End) && ui < aMap.Length; ++ui)
                            aMap[ui] |= uiBits;
                    }
                }

                fixed (Byte* pMap = aMap)
                    NativeBindings.snes_debug_set_breakmap(uiMem, pMap);
            }
        }
    }
    #endregion
}
