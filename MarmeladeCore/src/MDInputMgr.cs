/*
 * Describes the two controller ports and the device types they accept, and names every input of a
 * device so a binding UI can list them. All names come from static tables, and indexes past the
 * upper end give null. Choosing a device records it in the base class first, then passes it to the
 * core through Gens.PutDevice_C.
 */
namespace Marmelade.Core
{
	using System;

	public class MDInputMgr : InputMgr
	{
		static string smPortName1 = "Port 1";
		static string smPortName2 = "Port 2";

		/// <summary>
		/// The array position is the device type index that GetDeviceInputCount and
		/// GetDeviceInputName switch on and that PutDevice_C receives unchanged.
		/// </summary>
		static String []smDeviceName =
			{ 
				"None", 
				"Gamepad six-button", 
				"Multitap controller" 
			};

		static String[] smDeviceJoyPadInputName =
			{
				"Up",
				"Down",
				"Left",
				"Right",
				"Mode",
				"Start",
				"A",
				"B",
				"C",
				"X",
				"Y",
				"Z"
			};

		public override int GetPortCount()
		{
			return 2;
		}

		public override string GetPortName(int _iPortIndex)
		{
			switch(_iPortIndex)
			{
				case 0:
					return smPortName1;
				case 1:
					return smPortName2;
			}

			return null;
		}

		public override int GetDeviceTypeCount()
		{
			return smDeviceName.Length;
		}

		public override string GetDeviceTypeName(int _iDeviceTypeIndex)
		{
			if(_iDeviceTypeIndex < smDeviceName.Length)
			{
				return smDeviceName[_iDeviceTypeIndex];
			}

			return null;
		}

		public override int GetDeviceInputCount(int _iDeviceTypeIndex)
		{
			switch(_iDeviceTypeIndex)
			{
				case 1:
					return smDeviceJoyPadInputName.Length;
				case 2:
					// A multitap counts as four pads of 12 inputs each, 48 in all.
					return smDeviceJoyPadInputName.Length * 4;
			}

			return 0;
		}

		public override string GetDeviceInputName(int _iDeviceTypeIndex, int iInputIndex)
		{
			switch(_iDeviceTypeIndex)
			{
				case 1:
					if(iInputIndex < smDeviceJoyPadInputName.Length)
					{
						return smDeviceJoyPadInputName[iInputIndex];
					}
					break;
				case 2:
					if(iInputIndex < smDeviceJoyPadInputName.Length * 4)
					{
						// Index 14 gives pad 14 / 12 + 1 = 2 and button 14 % 12 = 2, so the name
						// is "MultiPad[2] Left".
						return "MultiPad[" + (iInputIndex / smDeviceJoyPadInputName.Length + 1) + "] " + smDeviceJoyPadInputName[iInputIndex % smDeviceJoyPadInputName.Length];
					}
					break;
			}

			return null;
		}

		public override void SetDeviceOnPort(int _iPortIndex, int _iDeviceTypeIndex)
		{
			base.SetDeviceOnPort(_iPortIndex, _iDeviceTypeIndex);

			Gens.PutDevice_C((UInt32)_iPortIndex, (UInt32)_iDeviceTypeIndex);
		}
	}
}
