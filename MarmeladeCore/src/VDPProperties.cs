namespace Marmelade.Core
{
	using System;

	/// <summary>
	/// Property group shown under the "VDP" title.
	/// </summary>
	public class VDPProperties : GroupProperties
	{
		// The registers last shown by GetProperties; null before the first time.
		Byte[] mShownRegs;

		public override String GetTitles()
		{
			return "VDP";
		}

		/// <summary>
		/// True when the VDP registers differ from those GetProperties last returned.
		/// </summary>
		public override unsafe bool IsNeedRefresh()
		{
			Gens.VDPProperties sRegs;
			Gens.vdp_get_registers(&sRegs);

			if (mShownRegs == null)
				return true;
			for (int i = 0; i < mShownRegs.Length; i++)
			{
				if (mShownRegs[i] != sRegs.Reg[i])
					return true;
			}
			return false;
		}

		/// <summary>
		/// One entry per VDP register, "Reg 00" to "Reg 23", with its value in hex.
		/// </summary>
		public override unsafe System.Collections.Generic.List<TextProperty> GetProperties()
		{
			Gens.VDPProperties sRegs;
			Gens.vdp_get_registers(&sRegs);

			StartUpdate();
			mShownRegs = new Byte[24];
			for (int i = 0; i < mShownRegs.Length; i++)
			{
				mShownRegs[i] = sRegs.Reg[i];
				Add(String.Format("Reg {0:D2}", i), String.Format("0x{0:X2}", mShownRegs[i]));
			}
			return EndUpdate();
		}
	}
}
