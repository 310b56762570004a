/*
 * Exposes 80 (0x50) bytes of VSRAM through Gens.VDP_Ram_C_Get and VDP_Ram_C_Set for viewing and
 * editing. Reads past the end give -1, writes there return false, and with no memory map GetMap
 * returns null.
 */
namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	public class VDP_VSRAM : Memory
	{
		string mName;

		public VDP_VSRAM()
		{
			mName = "VSRAM";
		}

		public override string GetName()
		{
			return mName;
		}

		public override int GetByte(UInt32 _uiPosition)
		{
			if(_uiPosition < GetSize())
			{
				return Gens.VDP_Ram_C_Get(_uiPosition);
			}

			return -1;
		}

		[return:MarshalAs(UnmanagedType.U1)]
		public override Boolean SetByte(UInt32 _uiPosition, Byte _Value)
		{
			if(_uiPosition < GetSize())
			{
				Gens.VDP_Ram_C_Set(_uiPosition, _Value);
				return true;
			}

			return false;
		}

		public override UInt32 GetSize()
		{
			return 0x00000050;
		}

		public override MemoryMap GetMap()
		{
			return null;
		}
	}

}
