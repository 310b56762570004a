/*
 * Presents the Z80 address space as a Memory. Bytes are read with Gens.readbyte_Z80 and written
 * with Gens.writebyte_Z80 inside 64 KiB (0x10000). Out-of-range reads give -1 and out-of-range
 * writes return false. GetMap returns the MemoryMapZ80 built once.
 */
namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	public class BusZ80 : Memory
	{
		string mName;
		MemoryMapZ80 mMap;

		public BusZ80()
		{
			mName = "Z80 Bus";
			mMap = new MemoryMapZ80();
		}

		public override string GetName()
		{
			return mName;
		}

		public override int GetByte(UInt32 _uiPosition)
		{
			if(_uiPosition < GetSize())
			{
				return Gens.readbyte_Z80(_uiPosition);
			}

			return -1;
		}

		[return:MarshalAs(UnmanagedType.U1)]
		public override Boolean SetByte(UInt32 _uiPosition, Byte _Value)
		{
			if(_uiPosition < GetSize())
			{
				Gens.writebyte_Z80(_uiPosition, _Value);
				return true;
			}

			return false;
		}

		public override UInt32 GetSize()
		{
			return 0x00010000;
		}

		public override MemoryMap GetMap()
		{
			return mMap;
		}
	}
}
