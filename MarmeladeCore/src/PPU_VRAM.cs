/*
 * Presents the 64 KiB of VRAM to the debugger by forwarding each byte read and write to the native
 * debug interface under memory id 3.
 */
using System;
using System.Runtime.InteropServices;

namespace Marmelade.Core
{
    public class PPU_VRAM : Memory
    {
        private const UInt32 SNES_MEMORY_VRAM = 3;

        public override String GetName()
        {
            return "PPU VRAM";
        }

        public override Int32 GetByte(UInt32 _uiPosition)
        {
            return NativeBindings.snes_debug_read(SNES_MEMORY_VRAM, _uiPosition);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean SetByte(UInt32 _uiPosition, Byte _Value)
        {
            return NativeBindings.snes_debug_write(SNES_MEMORY_VRAM, _uiPosition, _Value);
        }

        public override UInt32 GetSize()
        {
            return 0x10000;
        }
        /// <summary>
        /// Returns null, so no code or data map is kept for VRAM.
        /// </summary>
        public override MemoryMap GetMap()
        {
            return null;
        }
    }
}
