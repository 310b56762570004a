/*
 * Presents the 68000 address space to the debugger as a Memory. Reads go through
 * Gens.cpu_readmap_68K_Ptr and writes through Gens.writebyte_M68K, both limited to a fixed 16 MiB
 * (0x01000000) range. GetMap returns the one MemoryMap68000 built in the constructor.
 */
namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	public class Bus68000 : Memory
	{
		string mName;
		MemoryMap68000 mMap;

		public Bus68000()
		{
			mName = "68000 Bus";
			mMap = new MemoryMap68000();
		}

		public override string GetName()
		{
			return mName;
		}

		public override int GetByte(UInt32 _uiPosition)
		{
			if(_uiPosition < GetSize())
			{
				return Gens.cpu_readmap_68K_Ptr(_uiPosition);
			}

			// -1 marks an address past the end; a real byte is always 0 to 255.
			return -1;
		}

		[return:MarshalAs(UnmanagedType.U1)]
		public override Boolean SetByte(UInt32 _uiPosition, Byte _Value)
		{
			if(_uiPosition < GetSize())
			{
				Gens.writebyte_M68K(_uiPosition, _Value);
				return true;
			}

			return false;
		}

		public override UInt32 GetSize()
		{
			return 0x01000000;
		}

		public override MemoryMap GetMap()
		{
			return mMap;
		}
	}
}
