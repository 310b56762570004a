/*
 * Presents the 64 KiB SPC700 bus to the debugger by forwarding each byte read and write to the
 * native debug interface under memory id 1.
 */
using System;
using System.Runtime.InteropServices;

namespace Marmelade.Core
{
    public class BusSPC700 : Memory
    {
        private const UInt32 SNES_MEMORY_APUBUS = 1;

        public override String GetName()
        {
            return "Bus SPC700";
        }

        public override Int32 GetByte(UInt32 _uiPosition)
        {
            return NativeBindings.snes_debug_read(SNES_MEMORY_APUBUS, _uiPosition);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean SetByte(UInt32 _uiPosition, Byte _Value)
        {
            return NativeBindings.snes_debug_write(SNES_MEMORY_APUBUS, _uiPosition, _Value);
        }

        public override UInt32 GetSize()
        {
            return 0x10000;
        }

        /// <summary>
        /// Returns null: unlike the 65c816 bus, this bus has no code or data map.
        /// </summary>
        public override MemoryMap GetMap()
        {
            return null;
        }

    }
}
