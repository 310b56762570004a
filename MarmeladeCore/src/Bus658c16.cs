/*
 * Presents the 16 MiB (0x1000000-byte) 65c816 bus by forwarding each byte read and write to the
 * native debug interface under memory id 0, and pairs it with a MemoryMap65c816.
 */
using System;
using System.Runtime.InteropServices;

namespace Marmelade.Core
{
    public class Bus658c16 : Memory
    {
        private const UInt32 SNES_MEMORY_BUS = 0;

        /// <summary>
        /// Built once in the constructor and returned by every GetMap call, so comments stored in
        /// it last as long as the bus object.
        /// </summary>
        private MemoryMap65c816 mMap;

        public Bus658c16()
        {
            mMap = new MemoryMap65c816();
        }

        public override String GetName()
        {
            return "Bus 65c816";
        }

        public override Int32 GetByte(UInt32 _uiPosition)
        {
            return NativeBindings.snes_debug_read(SNES_MEMORY_BUS, _uiPosition);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean SetByte(UInt32 _uiPosition, Byte _Value)
        {
            return NativeBindings.snes_debug_write(SNES_MEMORY_BUS, _uiPosition, _Value);
        }

        public override UInt32 GetSize()
        {
            return 0x1000000;
        }

        public override MemoryMap GetMap()
        {
            return mMap;
        }

    }
}
