/*
 * Exposes the VDP's CRAM to the memory viewer as 128 (0x80) bytes, read and written through
 * Gens.VDP_Ram_R_Get and VDP_Ram_R_Set. Positions past the end read -1 and refuse writes. No
 * memory map is offered, so GetMap returns null.
 */
namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	public class VDP_CRAM : Memory
	{
		string mName;

		public VDP_CRAM()
		{
			mName = "CRAM";
		}

		public override string GetName()
		{
			return mName;
		}

		public override int GetByte(UInt32 _uiPosition)
		{
			if(_uiPosition < GetSize())
			{
				return Gens.VDP_Ram_R_Get(_uiPosition);
			}

			return -1;
		}

		[return:MarshalAs(UnmanagedType.U1)]
		public override Boolean SetByte(UInt32 _uiPosition, Byte _Value)
		{
			if(_uiPosition < GetSize())
			{
				Gens.VDP_Ram_R_Set(_uiPosition, _Value);
				return true;
			}

			return false;
		}

		public override UInt32 GetSize()
		{
			return 0x00000080;
		}

		public override MemoryMap GetMap()
		{
			return null;
		}
	}
}
