/*
 * Presents the eight 65816 CPU registers to the debugger by index, 0 to 7, in the order PC, A, X,
 * Y, D, S, DB, P. Each read fetches a fresh register snapshot from the native SNES core. Each
 * write fetches the snapshot, changes one field and stores the whole snapshot back. Names are
 * built lazily on the first request.
 */
namespace Marmelade.Core
{
	public class Registers65816 : Registers
	{
		string[] mNames;

		#region Interface Generic

		#region Info

		public override int GetRegisterCount()
		{
			return (8);
		}

		public override string GetRegisterName(int _iIndex)
		{
			InitName();
			// An index outside 0 to 7 throws from the array access, whereas GetRegisterValue
			// returns null for such an index.
			return mNames[_iIndex];
		}



		#endregion

		#region Value

		/// <summary>
		/// Hex text as wide as the register: six digits for PC (bank included), four for A, X, Y, D
		/// and S, two for DB and P.
		/// </summary>
		public override unsafe string GetRegisterValue(int _iIndex)
		{
			CPURegister sRegs;

			NativeBindings.snes_debug_get_cpu_register(&sRegs);
			switch (_iIndex)
			{
				case 0:
					return sRegs.PC.ToString("X6");
				case 1:
					return sRegs.A.ToString("X4");
				case 2:
					return sRegs.X.ToString("X4");
				case 3:
					return sRegs.Y.ToString("X4");
				case 4:
					return sRegs.D.ToString("X4");
				case 5:
					return sRegs.S.ToString("X4");
				case 6:
					return sRegs.DB.ToString("X2");
				case 7:
					return sRegs.P.ToString("X2");
			}
			return null;
		}

		/// <summary>
		/// Text that is not a hex number leaves the register unchanged.
		/// </summary>
		public override unsafe void SetRegisterValue(int _iIndex, string _Value)
		{
			CPURegister sRegs;
			uint uiValue;

			// NumberStyles.HexNumber accepts digits such as 1F (31) but not a 0x prefix or a sign.
			if (!uint.TryParse(_Value, System.Globalization.NumberStyles.HexNumber, null, out uiValue))
				return;

			// The other registers must be read first, because the whole structure is written back.
			NativeBindings.snes_debug_get_cpu_register(&sRegs);
			switch (_iIndex)
			{
				case 0:
					// PC takes the parsed value without narrowing.
					sRegs.PC = uiValue;
					break;
				case 1:
					// Narrowing casts keep the low bits: entering 12345 for A stores 2345, and
					// entering 1FF for DB stores FF.
					sRegs.A = (ushort)uiValue;
					break;
				case 2:
					sRegs.X = (ushort)uiValue;
					break;
				case 3:
					sRegs.Y = (ushort)uiValue;
					break;
				case 4:
					sRegs.D = (ushort)uiValue;
					break;
				case 5:
					sRegs.S = (ushort)uiValue;
					break;
				case 6:
					sRegs.DB = (byte)uiValue;
					break;
				case 7:
					sRegs.P = (byte)uiValue;
					break;
			}
			// An index outside 0 to 7 writes the snapshot back unchanged.
			NativeBindings.snes_debug_set_cpu_register(&sRegs);
		}

		public override unsafe uint GetRunningAddr()
		{
			CPURegister sRegs;

			NativeBindings.snes_debug_get_cpu_register(&sRegs);
			return sRegs.PC;
		}

		public override unsafe uint GetStackAddr()
		{
			CPURegister sRegs;

			NativeBindings.snes_debug_get_cpu_register(&sRegs);
			return sRegs.S;
		}

		#endregion

		#endregion

		#region Utils

		void InitName()
		{
			if (mNames == null)
			{
				mNames = new string[8];
				mNames[0] = "PC";
				mNames[1] = "A";
				mNames[2] = "X";
				mNames[3] = "Y";
				mNames[4] = "D";
				mNames[5] = "S";
				mNames[6] = "DB";
				mNames[7] = "P";
			}
		}
		#endregion
	};

};
