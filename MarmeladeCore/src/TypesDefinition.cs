/*
 * Shared enums and delegates for display scaling, alignment, big-task progress, endianness, map
 * types and save-state support, plus adapters that pass callstack, register, settings and
 * tile-info queries to a loaded emulator module. Each callstack, register and tile-info adapter
 * keeps the ModuleEmulatorMgr and a native handle. On each call it fetches the module's function
 * table through GetAPI, casts the stored entry to a function pointer of the expected signature and
 * passes the handle first. Strings the module returns are copied into managed strings. Strings
 * sent to it are copied into ANSI memory that is freed right after the call.
 */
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
        /// <summary>
        /// Kept aspect, fitted into a box of at most 640x480.
        /// </summary>
        R640x480 = 3,
        /// <summary>
        /// Free scaling: width and height are stretched on their own.
        /// </summary>
        Custom = 4,
    }
    #endregion

    #region Enum ResizeTypes
    public enum ResizeTypes
    {
        None = 0,
        MaxWidth = 1,
        MaxHeight = 2,
        /// <summary>
        /// Equals MaxWidth | MaxHeight in value (1 | 2), though this enum has no Flags attribute.
        /// </summary>
        Both = 3,
        /// <summary>
        /// Drawn at its own size, whatever the control's size.
        /// </summary>
        Fixed = 4,
        /// <summary>
        /// Fills the whole control.
        /// </summary>
        Max = 5,
    }
    #endregion

    #region Enum QuadRenderModes
    /// <summary>
    /// How the buffer's pixels are sampled when the quad is drawn larger or smaller than the
    /// buffer.
    /// </summary>
    public enum QuadRenderModes
    {
        Point = 0,
        Linear = 1,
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

    #region Enum MapTypes
    /// <summary>
    /// Values are what GetMapType and SetMapType exchange. The 65c816 map never produces Data32 or
    /// DataAscii.
    /// </summary>
    public enum MapTypes
    {
        Unknow = 0,
        Code = 1,
        /// <summary>
        /// Reported for bytes covered by an earlier opcode's operands or by a Data16/Data24 item;
        /// the 65c816 map's SetMapType ignores a request to set it.
        /// </summary>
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
        /// <summary>
        /// Opaque module handle, passed as the first argument to every API function this class
        /// calls.
        /// </summary>
        unsafe private void* mHandle;

        unsafe public ModuleCallstack(ModuleEmulatorMgr _Emu, void* _hCPU)
        {
            mEmu = _Emu;
            mHandle = _hCPU;
        }

        unsafe public override uint GetCallCount()
        {
            // The table entry is stored untyped, so the cast signature must match the module's
            // function; nothing checks it at run time.
            return ((delegate*<void*, uint>)mEmu.GetAPI()->vCallstack_GetCount)(mHandle);
        }

        /// <summary>
        /// An index at or past the call count yields null, as for the built-in CPUs.
        /// </summary>
        unsafe public override CallInfo GetCallInfo(uint _uiIndex)
        {
            uint uiRoot, uiCall, uiStackPos;
            // The three outputs are read only when the module returns true.
            if (!((delegate*<void*, uint, uint*, uint*, uint*, bool>)mEmu.GetAPI()->vCallstack_GetInfo)(mHandle, _uiIndex, &uiRoot, &uiCall, &uiStackPos))
                return null;
            CallInfo info = new CallInfo();
            info.uiRootAddress = uiRoot;
            info.uiCallAddress = uiCall;
            info.uiStackPos = uiStackPos;
            return info;
        }
    }
    #endregion
    #region Class ModuleRegister
    public class ModuleRegister : Registers
    {
        private ModuleEmulatorMgr mEmu;
        unsafe private void* mHandle;
        private UInt32 muiCPUIndex;

        unsafe public ModuleRegister(ModuleEmulatorMgr _Emu, void* _hCPU, UInt32 _uiCPUIndex)
        {
            mEmu = _Emu;
            mHandle = _hCPU;
            muiCPUIndex = _uiCPUIndex;
        }

        unsafe public override int GetRegisterCount()
        {
            return ((delegate*<void*, int>)mEmu.GetAPI()->vRegister_GetCount)(mHandle);
        }

        unsafe public override String GetRegisterName(int _iRegisterIndex)
        {
            // new String(sbyte*) copies the characters up to the first zero byte, so the module's
            // buffer is not kept after this returns.
            return new String(((delegate*<void*, int, sbyte*>)mEmu.GetAPI()->vRegister_GetName)(mHandle, _iRegisterIndex));
        }

        unsafe public override String GetRegisterValue(int _iRegisterIndex)
        {
            return new String(((delegate*<void*, int, sbyte*>)mEmu.GetAPI()->vRegister_GetValue)(mHandle, _iRegisterIndex));
        }

        unsafe public override void SetRegisterValue(int _iIndex, String _Value)
        {
            // The ANSI copy is freed as soon as the call returns, so the module must copy the
            // value rather than keep the pointer.
            IntPtr pValue = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(_Value);
            ((delegate*<void*, int, sbyte*, void>)mEmu.GetAPI()->vRegister_SetValue)(mHandle, _iIndex, (sbyte*)pValue.ToPointer());
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pValue);
        }

        unsafe public override uint GetRunningAddr()
        {
            return ((delegate*<void*, uint>)mEmu.GetAPI()->vRegister_GetRunningAddr)(mHandle);
        }

        unsafe public override uint GetStackAddr()
        {
            return ((delegate*<void*, uint>)mEmu.GetAPI()->vRegister_GetStackAddr)(mHandle);
        }
    }
    #endregion
    #region Class ModuleSettings
    public class ModuleSettings : Settings
    {
        private EmulatorModule mInfo;
        private ModuleEmulatorMgr mEmuMgr;

        /// <summary>
        /// One page shows the settings the descriptor names; a descriptor without any gives no
        /// page.
        /// </summary>
        public ModuleSettings(EmulatorModule _Info, ModuleEmulatorMgr _EmuMgr)
        {
            mInfo = _Info;
            mEmuMgr = _EmuMgr;
            if (mInfo.sSettinsNames != null && mInfo.sSettinsNames.Length > 0)
                mPages = new SettingPage[] { new ModuleSettingPage(mInfo, mEmuMgr) };
            else
                mPages = new SettingPage[0];
        }
    }
    #endregion
    #region Class ModuleTileInfo
    public class ModuleTileInfo : TileInfo
    {
        private ModuleEmulatorMgr mEmuMgr;
        unsafe private void* mHandle;

        unsafe public ModuleTileInfo(ModuleEmulatorMgr _EmuMgr, void* _hEmu)
        {
            mEmuMgr = _EmuMgr;
            mHandle = _hEmu;
        }

        unsafe public override int GetContextCount()
        {
            return ((delegate*<void*, int>)mEmuMgr.GetAPI()->vTileInfo_GetContextCount)(mHandle);
        }

        unsafe public override String GetContext(int _uiIndex)
        {
            return new String(((delegate*<void*, int, sbyte*>)mEmuMgr.GetAPI()->vTileInfo_GetContext)(mHandle, _uiIndex));
        }

        unsafe public override String GetContextName(int _uiIndex)
        {
            return new String(((delegate*<void*, int, sbyte*>)mEmuMgr.GetAPI()->vTileInfo_GetContextName)(mHandle, _uiIndex));
        }

        unsafe public override Size GetPaletteGridSize()
        {
            // Both values are filled in by the module through the pointers.
            int iWidth, iHeight;
            ((delegate*<void*, int*, int*, void>)mEmuMgr.GetAPI()->vTileInfo_GetPaletteGridSize)(mHandle, &iWidth, &iHeight);
            return new Size(iWidth, iHeight);
        }

        unsafe public override Color GetPaletteColor(int _iPalette, int _iColorIndex)
        {
            // FromArgb reads the value as 0xAARRGGBB, so a module that leaves the top byte at zero
            // returns a fully transparent colour; for example 0x00FF0000 is transparent red.
            return Color.FromArgb((int)((delegate*<void*, int, int, uint>)mEmuMgr.GetAPI()->vTileInfo_GetPaletteColor)(mHandle, _iPalette, _iColorIndex));
        }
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
        /// <summary>
        /// For example 7 means save, load and rewind are all supported.
        /// </summary>
        Rewinder_Support = 4,
    }
    #endregion
}
