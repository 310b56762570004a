using System;

namespace Marmelade.Core
{
	/// <summary>
	/// The game that runs now: its console core, where its ROM lies, and how the host's inputs
	/// drive the console's ports. Set by the main window before any tool of the game is made.
	/// </summary>
	public static class Emulator
	{
		/// <summary>
		/// One host input that drives one input of an emulated device.
		/// </summary>
		public class InputMap
		{
			public InputTypes inputType;
			/// <summary>Which keyboard, game pad or mouse of the host.</summary>
			public int inputTypeIndex;
			/// <summary>The key (HWKey), pad input or mouse button (HWMouse).</summary>
			public int inputIndex;
			/// <summary>Reads a pad axis in its negative direction.</summary>
			public bool negative;
		}

		/// <summary>
		/// The running console, or null when no game is open.
		/// </summary>
		public static EmulatorMgr Console;

		public static string ROMFolder;
		public static string ROMName;

		/// <summary>
		/// Indexed [port][device type][device input], covering every device type of every port.
		/// </summary>
		public static InputMap[][][] InputMaps;

		/// <summary>
		/// Builds the default mapping for an input manager: port 1 on the keyboard, by input name
		/// (arrows for the directions, Enter for Start, Space for Select or Mode, the letter key
		/// for a one-letter button, the numeric pad for the rest), the other ports on the host's
		/// game pads, input for input.
		/// </summary>
		public static InputMap[][][] GetDefaultInputMaps(InputMgr _Input)
		{
			int iPortCount = _Input.GetPortCount();
			InputMap[][][] maps = new InputMap[iPortCount][][];

			for (int iPort = 0; iPort < iPortCount; iPort++)
			{
				int iDeviceCount = _Input.GetDeviceTypeCount();
				maps[iPort] = new InputMap[iDeviceCount][];
				for (int iDevice = 0; iDevice < iDeviceCount; iDevice++)
				{
					int iInputCount = _Input.GetDeviceInputCount(iDevice);
					maps[iPort][iDevice] = new InputMap[iInputCount];
					for (int iInput = 0; iInput < iInputCount; iInput++)
					{
						InputMap map = new InputMap();
						if (iPort == 0)
						{
							map.inputType = InputTypes.HW_INPUT_TYPE_KEYBOARD;
							map.inputIndex = (int)GetDefaultKey(_Input.GetDeviceInputName(iDevice, iInput), iInput);
						}
						else
						{
							map.inputType = InputTypes.HW_INPUT_TYPE_GAMEPAD;
							map.inputTypeIndex = iPort - 1;
							map.inputIndex = iInput;
						}
						maps[iPort][iDevice][iInput] = map;
					}
				}
			}

			return maps;
		}

		private static HWKey GetDefaultKey(string _sInputName, int _iInputIndex)
		{
			// A multitap names its inputs "MultiPad[2] Down": only the part after the pad counts.
			string sName = _sInputName.Substring(_sInputName.LastIndexOf(' ') + 1);

			switch (sName)
			{
				case "Up": return HWKey.ARROW_UP;
				case "Down": return HWKey.ARROW_BOTTOM;
				case "Left": return HWKey.ARROW_LEFT;
				case "Right": return HWKey.ARROW_RIGHT;
				case "Start": return HWKey.ENTER;
				case "Select":
				case "Mode": return HWKey.SPACE;
			}

			if (sName.Length == 1 && sName[0] >= 'A' && sName[0] <= 'Z')
			{
				return (HWKey)sName[0];
			}

			return HWKey.NUM_PAD_0 + _iInputIndex % 10;
		}
	}
}
