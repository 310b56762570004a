/*
 * Presents the 512 bytes of CGRAM to the debugger by forwarding each byte read and write to the
 * native debug interface under memory id 5.
 */
using System;
using System.Runtime.InteropServices;

namespace Marmelade.Core
{
    public class PPU_CGRAM : Memory
    {
        private const UInt32 SNES_MEMORY_CGRAM = 5;

        public override String GetName()
        {
            return "PPU CGRAM";
        }

        public override Int32 GetByte(UInt32 _uiPosition)
        {
            return NativeBindings.snes_debug_read(SNES_MEMORY_CGRAM, _uiPosition);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean SetByte(UInt32 _uiPosition, Byte _Value)
        {
            // The native write's success flag is returned as it is.
            return NativeBindings.snes_debug_write(SNES_MEMORY_CGRAM, _uiPosition, _Value);
        }

        public override UInt32 GetSize()
        {
            return 512;
        }
        public override MemoryMap GetMap()
        {
            return null;
        }

    }
}
