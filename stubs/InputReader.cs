// Stand-in for the native raw-input reader (the Gens.input_reader_* functions behind
// Marmelade.Core.HWInputReader). It keeps one keyboard and one mouse, no game pad, and its key and
// mouse button state comes from the window messages HWInputReader.Process hands it
// (WM_KEYDOWN/UP, WM_SYSKEYDOWN/UP and the mouse button messages). The state blocks it returns
// keep the native layout the reader indexes: key bytes start 8 bytes into the keyboard block,
// button bytes 20 bytes into the mouse block.
using System;
using System.Windows.Forms;
using Marmelade.Core;

internal static unsafe partial class Gens
{
	private const int IR_KEYBOARD_HEADER = 8;
	private const int IR_KEY_COUNT = 256;
	private const int IR_MOUSE_HEADER = 20;
	private const int IR_BUTTON_COUNT = 7;

	/// <summary>
	/// What the stand-in keeps in the 32-byte block HWInputReader allocates for the reader.
	/// </summary>
	private struct ReaderState
	{
		internal byte* mpKeyboard;
		internal byte* mpMouse;
		internal void* mHwnd;
		internal bool mbGlobalFocus;
	}

	internal static Marmelade.Core.InputReader* input_reader_init(Marmelade.Core.InputReader* _pReader, void* _hWnd, bool _bGlobalFocus)
	{
		ReaderState* pState = (ReaderState*)_pReader;

		pState->mpKeyboard = (byte*)NativeBindings.@new(IR_KEYBOARD_HEADER + IR_KEY_COUNT);
		pState->mpMouse = (byte*)NativeBindings.@new(IR_MOUSE_HEADER + IR_BUTTON_COUNT);
		pState->mHwnd = _hWnd;
		pState->mbGlobalFocus = _bGlobalFocus;

		return _pReader;
	}

	internal static void input_reader_release(Marmelade.Core.InputReader* _pReader)
	{
		ReaderState* pState = (ReaderState*)_pReader;

		NativeBindings.delete(pState->mpKeyboard);
		NativeBindings.delete(pState->mpMouse);
		pState->mpKeyboard = null;
		pState->mpMouse = null;
	}

	/// <summary>
	/// Reads the mouse buttons and the modifier keys as they are now, so a release that never
	/// reached the window does not leave them held. Without global focus this happens only while
	/// the window has the focus.
	/// </summary>
	internal static void input_reader_sync_frame(Marmelade.Core.InputReader* _pReader)
	{
		ReaderState* pState = (ReaderState*)_pReader;
		Control pControl = Control.FromHandle((IntPtr)pState->mHwnd);

		if (pState->mbGlobalFocus || (pControl != null && pControl.Focused))
		{
			MouseButtons eButtons = Control.MouseButtons;
			Keys eModifiers = Control.ModifierKeys;
			byte* pButtons = pState->mpMouse + IR_MOUSE_HEADER;
			byte* pKeys = pState->mpKeyboard + IR_KEYBOARD_HEADER;

			pButtons[(int)HWMouse.LEFT] = (byte)((eButtons & MouseButtons.Left) != 0 ? 1 : 0);
			pButtons[(int)HWMouse.MIXDLE] = (byte)((eButtons & MouseButtons.Middle) != 0 ? 1 : 0);
			pButtons[(int)HWMouse.RIGHT] = (byte)((eButtons & MouseButtons.Right) != 0 ? 1 : 0);
			pButtons[(int)HWMouse.BUTTON_4] = (byte)((eButtons & MouseButtons.XButton1) != 0 ? 1 : 0);
			pButtons[(int)HWMouse.BUTTON_5] = (byte)((eButtons & MouseButtons.XButton2) != 0 ? 1 : 0);
			pKeys[(int)HWKey.SHIFT] = (byte)((eModifiers & Keys.Shift) != 0 ? 1 : 0);
			pKeys[(int)HWKey.CONTROL] = (byte)((eModifiers & Keys.Control) != 0 ? 1 : 0);
			pKeys[(int)HWKey.ALT] = (byte)((eModifiers & Keys.Alt) != 0 ? 1 : 0);
		}
	}

	internal static uint input_reader_get_keyboard_count(Marmelade.Core.InputReader* _pReader)
	{
		return ((ReaderState*)_pReader)->mpKeyboard != null ? 1u : 0u;
	}

	internal static uint input_reader_get_mouse_count(Marmelade.Core.InputReader* _pReader)
	{
		return ((ReaderState*)_pReader)->mpMouse != null ? 1u : 0u;
	}

	/// <summary>
	/// The stand-in reads no game pad, so there is none to count and none has inputs.
	/// </summary>
	internal static uint input_reader_get_game_pad_count(Marmelade.Core.InputReader* _pReader)
	{
		return 0;
	}

	internal static uint input_reader_get_game_pad_input_count(Marmelade.Core.InputReader* _pReader, uint _uiPad)
	{
		return 0;
	}

	internal static float input_reader_get_game_pad_input(Marmelade.Core.InputReader* _pReader, uint _uiPad, uint _uiInput)
	{
		return 0.0f;
	}

	/// <summary>
	/// The keyboard's state block, or null for an index past the one keyboard.
	/// </summary>
	internal static Marmelade.Core.InputReader.Keyboard* input_reader_get_keyboard(Marmelade.Core.InputReader* _pReader, uint _uiIndex)
	{
		return _uiIndex == 0 ? (Marmelade.Core.InputReader.Keyboard*)((ReaderState*)_pReader)->mpKeyboard : null;
	}

	internal static Marmelade.Core.InputReader.Mouse* input_reader_get_mouse(Marmelade.Core.InputReader* _pReader, uint _uiIndex)
	{
		return _uiIndex == 0 ? (Marmelade.Core.InputReader.Mouse*)((ReaderState*)_pReader)->mpMouse : null;
	}

	/// <summary>
	/// Updates the state from one window message. Returns true, with the device type and index,
	/// when a key or button changed state; key repeats and other messages return false. Without
	/// global focus, losing the focus releases every key, since their key-up messages go to
	/// another window.
	/// </summary>
	internal static bool input_reader_process_message(Marmelade.Core.InputReader* _pReader, int _iMsg, IntPtr _wParam, InputTypes* _pType, int* _pIndex)
	{
		ReaderState* pState = (ReaderState*)_pReader;
		byte* pKeys = pState->mpKeyboard + IR_KEYBOARD_HEADER;
		byte* pButtons = pState->mpMouse + IR_MOUSE_HEADER;
		int iParam = (int)_wParam.ToInt64();
		byte* pChanged;
		byte uiValue;

		*_pIndex = 0;
		switch (_iMsg)
		{
			case 0x0100: // WM_KEYDOWN
			case 0x0104: // WM_SYSKEYDOWN
			case 0x0101: // WM_KEYUP
			case 0x0105: // WM_SYSKEYUP
				*_pType = InputTypes.HW_INPUT_TYPE_KEYBOARD;
				pChanged = pKeys + (iParam & 0xFF);
				uiValue = (byte)(_iMsg == 0x0100 || _iMsg == 0x0104 ? 1 : 0);
				break;
			case 0x0201: case 0x0203: case 0x0202: // WM_LBUTTONDOWN, DBLCLK, UP
				*_pType = InputTypes.HW_INPUT_TYPE_MOUSE;
				pChanged = pButtons + (int)HWMouse.LEFT;
				uiValue = (byte)(_iMsg != 0x0202 ? 1 : 0);
				break;
			case 0x0204: case 0x0206: case 0x0205: // WM_RBUTTONDOWN, DBLCLK, UP
				*_pType = InputTypes.HW_INPUT_TYPE_MOUSE;
				pChanged = pButtons + (int)HWMouse.RIGHT;
				uiValue = (byte)(_iMsg != 0x0205 ? 1 : 0);
				break;
			case 0x0207: case 0x0209: case 0x0208: // WM_MBUTTONDOWN, DBLCLK, UP
				*_pType = InputTypes.HW_INPUT_TYPE_MOUSE;
				pChanged = pButtons + (int)HWMouse.MIXDLE;
				uiValue = (byte)(_iMsg != 0x0208 ? 1 : 0);
				break;
			case 0x020B: case 0x020D: case 0x020C: // WM_XBUTTONDOWN, DBLCLK, UP; the high word tells XBUTTON1 or 2
				*_pType = InputTypes.HW_INPUT_TYPE_MOUSE;
				pChanged = pButtons + ((iParam >> 16) == 2 ? (int)HWMouse.BUTTON_5 : (int)HWMouse.BUTTON_4);
				uiValue = (byte)(_iMsg != 0x020C ? 1 : 0);
				break;
			case 0x0008: // WM_KILLFOCUS
				*_pType = InputTypes.HW_INPUT_TYPE_KEYBOARD;
				if (pState->mbGlobalFocus)
				{
					return false;
				}
				bool bHeld = false;
				for (int i = 0; i < IR_KEY_COUNT; i++)
				{
					bHeld |= pKeys[i] != 0;
					pKeys[i] = 0;
				}
				return bHeld;
			default:
				return false;
		}

		if (*pChanged == uiValue)
		{
			return false;
		}
		*pChanged = uiValue;
		return true;
	}
}
