using System;
using System.Drawing;

namespace Marmelade.Core
{
    #region Enum AspectRatio
    public enum AspectRatio
    {
        None = 0,
        Keep = 1,
        KeepByInteger = 2,
    }
    #endregion

    #region Enum ResizeTypes
    public enum ResizeTypes
    {
        None = 0,
        MaxWidth = 1,
        MaxHeight = 2,
        Both = 3,
    }
    #endregion

    #region Enum HAlign
    public enum HAlign
    {
        Left,
        Center,
        Rigth,
    }
    #endregion
    #region Enum VAlign
    public enum VAlign
    {
        Top,
        Center,
        Down,
    }
    #endregion

    #region Delegate CallackCloseBigTask
    public delegate void CallackCloseBigTask();
    #endregion
    #region Delegate CallbackConsolePrint
    public delegate void CallbackConsolePrint(String _sText);
    #endregion
    #region Delegate CallbackOpenBigTask
    public delegate void CallbackOpenBigTask(String _sName);
    #endregion
    #region Delegate CallbackSetInfoBigTask
    public delegate void CallbackSetInfoBigTask(String _sInfo);
    #endregion
    #region Delegate CallbackSetPercentageBigTask
    public delegate void CallbackSetPercentageBigTask(Single _fPercentage);
    #endregion

    #region Enum EndiannessTypes
    public enum EndiannessTypes
    {
        LittleEndian = 0,
        BigEndian = 1,
    }
    #endregion

    #region Enum HWKey
    /// <summary>
    /// Values are fixed hardware key indices, not declaration order. Letters run from A=36 to Z=61,
    /// and the keys are not listed in numeric order.
    /// </summary>
    public enum HWKey
    {
        X = 59,
        Y = 60,
        T = 55,
        U = 56,
        V = 57,
        K = 46,

        Escape = 0,
        F1 = 1,
        F2 = 2,
        F3 = 3,
        F4 = 4,
        F5 = 5,
        F6 = 6,
        F7 = 7,
        F8 = 8,
        F9 = 9,
        F10 = 10,
        F11 = 11,
        F12 = 12,
        Tilde = 16,
        Num0 = 26,
        Num1 = 17,
        Num2 = 18,
        Num3 = 19,
        Num4 = 20,
        Num5 = 21,
        Num6 = 22,
        Num7 = 23,
        Num8 = 24,
        Num9 = 25,
        Dash = 27,
        Equal = 28,
        Backspace = 29,
        Insert = 30,
        Delete = 31,
        Home = 32,
        End = 33,
        PageUp = 34,
        PageDown = 35,
        A = 36,
        Tab = 92,
        B = 37,
        C = 38,
        D = 39,
        E = 40,
        F = 41,
        G = 42,
        H = 43,
        I = 44,
        J = 45,
        Left = 90,
        Right = 91,
        Up = 88,
        Down = 89,
        CapsLock = 87,

        Enter = 81,
        Spacebar = 94,
        Return = 93,

        L = 47,
        M = 48,
        N = 49,
        O = 50,
        P = 51,
        PrintScreen = 13,
        Pause = 15,
        ScrollLock = 14,
        Q = 52,
        R = 53,
        S = 54,
        W = 58,
        LShift = 96,
        Z = 61,
        RShift = 97,
        LControl = 98,
        Super = 102,
        Menu = 95,
        LAlt = 100,
        RAlt = 101,
        RControl = 99,
        LeftBracket = 62,
        RightBracket = 63,
        Backslash = 64,
        Semicolon = 65,
        Apostrophe = 66,
        Comma = 67,
        Period = 68,
        Point = 80,
        Slash = 69,
        NumLock = 86,
        Keypad7 = 76,
        Keypad8 = 77,
        Keypad9 = 78,
        Divide = 85,
        Multiply = 84,
        Keypad4 = 73,
        Keypad5 = 74,
        Keypad6 = 75,
        Subtract = 83,
        Keypad1 = 70,
        Keypad2 = 71,
        Keypad3 = 72,
        Add = 82,
        Keypad0 = 79,

        /// <summary>
        /// Limit and KeyCount are size bounds for per-key tables, not keys.
        /// </summary>
        Limit = 103,
        KeyCount = 104
    }
    #endregion
    #region Enum HWMouse
    public enum HWMouse
    {
        ButtonLeft = 0,
        ButtonMiddle = 1,
        ButtonRight = 2,
        ButtonX1 = 3,
        ButtonX2 = 4,
        /// <summary>
        /// ButtonCount is the size of per-button tables, not a button.
        /// </summary>
        ButtonCount = 5,
    }
    #endregion
    #region Delegate InputChange
    public delegate void InputChange(InputTypes _Input, Int32 _iDeviceIndex);
    #endregion
    #region Enum InputTypes
    public enum InputTypes
    {
        None = 0,
        Keyboard = 1,
        Mouse = 2,
        Gamepad = 3,
    }
    #endregion
    #region Enum MapTypes
    /// <summary>
    /// Values are what GetMapType and SetMapType exchange. The 65c816 map never produces Data32 or
    /// DataAscii.
    /// </summary>
    public enum MapTypes
    {
        Unknow = 0,
        Code = 1,
        SubCode = 2,
        Data8 = 3,
        Data16 = 4,
        Data24 = 5,
        Data32 = 6,
        DataAscii = 7,
    }
    #endregion

    #region Class ModuleCallstack
    public class ModuleCallstack : Callstack
    {
        private ModuleEmulatorMgr mEmu;
        unsafe private void* mHandle;

    }
    #endregion
    #region Class ModuleRegister
    public class ModuleRegister : Registers
    {
        private ModuleEmulatorMgr mEmu;
        unsafe private void* mHandle;
        private UInt32 muiCPUIndex;

    }
    #endregion
    #region Class ModuleSettings
    public class ModuleSettings : Settings
    {
        private EmulatorModule mInfo;
        private ModuleEmulatorMgr mEmuMgr;
    }
    #endregion
    #region Class ModuleTileInfo
    public class ModuleTileInfo : TileInfo
    {
        private ModuleEmulatorMgr mEmuMgr;
        unsafe private void* mHandle;
    }
    #endregion

    #region Delegate RunOnBreak
    public delegate void RunOnBreak(CPUMgr _CPU);
    #endregion

    #region Enum SaveStateModes
    /// <summary>
    /// These are bit flags, so the supported modes are combined with OR. For example 3 means both
    /// save and load.
    /// </summary>
    [Flags]
    public enum SaveStateModes
    {
        No_Support = 0,
        Save_Support = 1,
        Load_Support = 2,
        Rewinder_Support = 4,
    }
    #endregion
}
