/*
 * Wraps a native input reader tied to one window control and exposes keyboard, mouse and game pad
 * state to managed code. The constructor allocates and initialises the native reader, and every
 * query passes that one pointer to the native core. Window messages given to Process update the
 * state and raise OnInputChange for the device that changed. Dispose releases the reader and
 * clears the pointer, so queries made afterwards pass null.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Marmelade.Core
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct InputReader
    {
        [StructLayout(LayoutKind.Sequential)]
        internal unsafe struct Keyboard
        {
            /// <summary>
            /// One state byte per key code; every HWKey value, up to 145, is below the array size.
            /// </summary>
            internal fixed byte mKeys[254];
        }

        [StructLayout(LayoutKind.Sequential)]
        internal unsafe struct Mouse
        {
            internal uint mX;
            internal uint mY;

            /// <summary>
            /// One byte per button, one for each of the seven HWMouse values.
            /// </summary>
            internal fixed byte mButtons[7];
        }

        [StructLayout(LayoutKind.Sequential)]
        internal unsafe struct GamePad
        {
            internal float* mInputs;
        }
    }
    /// <summary>
    /// Values are Windows virtual-key codes and are used directly as byte offsets into a keyboard
    /// record. Some names share a value, such as CAPITAL and CAPS_LOCK at 20, so converting a value
    /// back to a name cannot tell them apart.
    /// </summary>
    public enum HWKey
    {
        // Numbers
        ZERO = 48,
        ONE = 49,
        TWO = 50,
        THREE = 51,
        FOUR = 52,
        FIVE = 53,
        SIX = 54,
        SEVEN = 55,
        EIGHT = 56,
        NINE = 57,
        
        // Alphabet
        A = 65,
        B = 66,
        C = 67,
        D = 68,
        E = 69,
        F = 70,
        G = 71,
        H = 72,
        I = 73,
        J = 74,
        K = 75,
        L = 76,
        M = 77,
        N = 78,
        O = 79,
        P = 80,
        Q = 81,
        R = 82,
        S = 83,
        T = 84,
        U = 85,
        V = 86,
        W = 87,
        X = 88,
        Y = 89,
        Z = 90,
        // Func Key
        F1 = 112,
        F2 = 113,
        F3 = 114,
        F4 = 115,
        F5 = 116,
        F6 = 117,
        F7 = 118,
        F8 = 119,
        F9 = 120,
        F10 = 121,
        F11 = 122,
        F12 = 123,


        // Num Pad
        NUM_PAD_0 = 96,
        NUM_PAD_1 = 97,
        NUM_PAD_2 = 98,
        NUM_PAD_3 = 99,
        NUM_PAD_4 = 100,
        NUM_PAD_5 = 101,
        NUM_PAD_6 = 102,
        NUM_PAD_7 = 103,
        NUM_PAD_8 = 104,
        NUM_PAD_9 = 105,
        NUM_PAD_CLEAR = 12,
        NUM_PAD_ENTER = 108,
        NUM_PAD_MINUS = 109,
        NUM_PAD_DECIMAL = 110,
        NUM_PAD_DIVIDE = 111,
        NUM_PAD_MULTIPLY = 106,

        //Controles
        ARROW_LEFT = 37,
        ARROW_UP = 38,
        ARROW_RIGHT = 39,
        ARROW_BOTTOM = 40,
        ALT = 18,
        ALT_GUATED_RIGHT = 40,
        BACK = 8,
        CANCEL = 3,
        CAPITAL = 20,
        CAPS_LOCK = 20,			//Caps lock
        CONTROL = 17,
        DELETE = 46,
        END = 35,
        NUM_ENTER = 108,
        ENTER = 13,
        ESCAPE = 27,
        HELP = 47,
        HOME = 36,
        PAGE_DOWN = 34,
        PAGE_UP = 33,
        PAUSE = 19,
        SCROLL = 145,
        SHIFT = 16,
        SPACE = 32,
        TAB = 9,
    };

    public enum HWMouse
    {
        LEFT,
        MIXDLE,
        RIGHT,
        BUTTON_4,
        BUTTON_5,
        BUTTON_6,
        BUTTON_7,
    };

    public enum InputTypes
    {
        HW_INPUT_TYPE_KEYBOARD,
        HW_INPUT_TYPE_MOUSE,
        HW_INPUT_TYPE_GAMEPAD,
    };

    public enum InputReaderFlag
    {
        HW_IR_KEYBOARD_DISABLED,   //Disable keyboard device.
        HW_IR_MOUSE_DISABLED,      //Disable mouse device.
        HW_IR_NONEXCLUSIVE,        //Input exclusive preempted by another application
        HW_IR_EXIT_ON_UNACQUIRE    //Exit program on uncquired input
    };

    /// <summary>
    /// Receives the kind of device whose state changed and that device's index.
    /// </summary>
    public delegate void InputChange(InputTypes _iInputType, int _iInputIndex);

    public class HWInputReader : IDisposable
    {
        private unsafe InputReader* mpInputReader;

        public unsafe HWInputReader(Control _pHwnd, [MarshalAs(UnmanagedType.U1)] bool _bGlobalFocus)
        {
            this.mpInputReader = null;

            InputReader* pNewReader = (InputReader*)NativeBindings.@new(32u/* sizeof(InputReader)*/);
            bool bConstructed = false;

            InputReader* pReader;
            try
            {
                if (pNewReader != null)
                {
                    // Reading Handle creates the control's window handle if it does not exist yet,
                    // so the reader is always bound to a real window.
                    IntPtr sHandle = _pHwnd.Handle;
                    pReader = Gens.input_reader_init(pNewReader, (void*)sHandle, _bGlobalFocus);
                    bConstructed = true;
                }
                else
                {
                    // A failed allocation leaves the reader null; the constructor does not throw,
                    // and later queries pass null to the native functions.
                    pReader = null;
                    bConstructed = true;
                }
            }
            finally
            {
                // bConstructed is still false only when reading the handle or the native init
                // threw, and then the raw block is freed here so it does not leak.
                if (!bConstructed)
                {
                    NativeBindings.delete(pNewReader);
                }
            }

            this.mpInputReader = pReader;
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                InputReader* pReader = this.mpInputReader;

                // The pointer is cleared after release, so a second Dispose does nothing.
                if (pReader != null)
                {
                    Gens.input_reader_release(pReader);
                    NativeBindings.delete(pReader);
                    this.mpInputReader = null;
                }
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        public unsafe int GetKeyboardCount()
        {
            return (int)Gens.input_reader_get_keyboard_count(this.mpInputReader);
        }

        public unsafe int GetMouseCount()
        {
            return (int)Gens.input_reader_get_mouse_count(this.mpInputReader);
        }

        public unsafe int GetGamePadCount()
        {
            return (int)Gens.input_reader_get_game_pad_count(this.mpInputReader);
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsKeyPressed(int _iKeyboardIndex, HWKey _Key)
        {
            InputReader.Keyboard* pKb = Gens.input_reader_get_keyboard(this.mpInputReader, (uint)_iKeyboardIndex);
            // The state byte is read at offset 8 plus the key code from the start of the keyboard
            // record, and any non-zero byte counts as pressed. Example: A (65) reads byte 73. An
            // index with no keyboard gives null and reports not pressed.
            return pKb == null ? false : *((byte*)pKb + 8 + (int)_Key) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsMouseButtonPressed(int _iMouseIndex, HWMouse _Button)
        {
            InputReader.Mouse* pMs = Gens.input_reader_get_mouse(this.mpInputReader, (uint)_iMouseIndex);
            // Mouse buttons are read at offset 20 plus the button index. Example: RIGHT (2) reads
            // byte 22.
            return pMs == null ? false : *((byte*)pMs + 20 + (int)_Button) != 0;
        }


        public unsafe int GetGamePadInputCount(int _iPadIndex)
        {
            return (int)Gens.input_reader_get_game_pad_input_count(this.mpInputReader, (uint)_iPadIndex);
        }

        public unsafe float GetGamePadInput(int _iPadIndex, int _iInputIndex)
        {
            return Gens.input_reader_get_game_pad_input(this.mpInputReader, (uint)_iPadIndex, (uint)_iInputIndex);
        }

        public unsafe void SyncFrame()
        {
            Gens.input_reader_sync_frame(this.mpInputReader);
        }

        /// <summary>
        /// Hands a window message of the watched control to the reader. Key and mouse button
        /// messages update its state, and a change of state raises OnInputChange with the device
        /// that changed.
        /// </summary>
        public unsafe void Process(ref Message _Message)
        {
            InputTypes iType;
            int iIndex;

            // The native call returns true only when the message changed input state, and it then
            // fills in the device type and index.
            if (Gens.input_reader_process_message(this.mpInputReader, _Message.Msg, _Message.WParam, &iType, &iIndex))
            {
                RaiseOnInputChange(iType, iIndex);
            }
        }

        public event InputChange OnInputChange;
        protected void RaiseOnInputChange(InputTypes _iInputType, int _iInputIndex)
        {
            // The handler list is copied to a local so that an unsubscribe between the null check
            // and the call cannot leave it null.
            var eh = OnInputChange;
            if (eh != null)
                eh(_iInputType, _iInputIndex);
        }
    }
}
