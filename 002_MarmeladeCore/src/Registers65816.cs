namespace Marmelade.Core
{
	/// <summary>
	/// Register table for the 65816 processor; count and names must stay the same length.
	/// </summary>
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
			// An index outside 0 to 7 throws; the names array is filled on first use.
			return mNames[_iIndex];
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
