/*
 * Exposes VRAM as 64 KiB (0x10000) of bytes through Gens.VDP_Ram_8_Get and VDP_Ram_8_Set, the same
 * accessors the tile and sprite viewers read. Out-of-range reads give -1 and writes return false.
 * GetMap returns null.
 */
namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	public class VDP_VRAM : Memory
	{
		string mName;

		public VDP_VRAM()
		{
			mName = "VRAM";
		}

		public override string GetName()
		{
			return mName;
		}

		public override int GetByte(UInt32 _uiPosition)
		{
			if(_uiPosition < GetSize())
			{
				return Gens.VDP_Ram_8_Get(_uiPosition);
			}

			return -1;
		}

		[return:MarshalAs(UnmanagedType.U1)]
		public override Boolean SetByte(UInt32 _uiPosition, Byte _Value)
		{
			if(_uiPosition < GetSize())
			{
				Gens.VDP_Ram_8_Set(_uiPosition, _Value);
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
			return null;
		}
	}
}
