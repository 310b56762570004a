/*
 * Presents the 512 bytes of OAM to the debugger by forwarding each byte read and write to the
 * native debug interface under memory id 4.
 */
using System;
using System.Runtime.InteropServices;

namespace Marmelade.Core
{
    public class PPU_OAM : Memory
    {
        private const UInt32 SNES_MEMORY_OAM = 4;

        public override String GetName()
        {
            return "PPU OAM";
        }

        public override Int32 GetByte(UInt32 _uiPosition)
        {
            return NativeBindings.snes_debug_read(SNES_MEMORY_OAM, _uiPosition);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean SetByte(UInt32 _uiPosition, Byte _Value)
        {
            return NativeBindings.snes_debug_write(SNES_MEMORY_OAM, _uiPosition, _Value);
        }

        public override UInt32 GetSize()
        {
            return 512;
        }
        /// <summary>
        /// Returns null, so no code or data map is kept for OAM.
        /// </summary>
        public override MemoryMap GetMap()
        {
            return null;
        }
    }
}
