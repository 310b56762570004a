/*
 * Presents a 64 KiB memory to the debugger by forwarding each byte read and write to the native
 * debug interface under memory id 2.
 */
using System;
using System.Runtime.InteropServices;

namespace Marmelade.Core
{
    public class APU_RAM : Memory
    {
        private const UInt32 SNES_MEMORY_APURAM = 2;

        public override String GetName()
        {
            return "SPC700 Ram";
        }

        public override Int32 GetByte(UInt32 _uiPosition)
        {
            return NativeBindings.snes_debug_read(SNES_MEMORY_APURAM, _uiPosition);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean SetByte(UInt32 _uiPosition, Byte _Value)
        {
            return NativeBindings.snes_debug_write(SNES_MEMORY_APURAM, _uiPosition, _Value);
        }

        public override UInt32 GetSize()
        {
            return 0x10000;
        }

        /// <summary>
        /// Returns null, so no code or data map is kept for this memory and callers must check for
        /// null.
        /// </summary>
        public override MemoryMap GetMap()
        {
            return null;
        }
    }
}
