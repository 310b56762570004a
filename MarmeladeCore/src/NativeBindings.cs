internal partial class NativeBindings
{
    /// <summary>
    /// Index in ConsoleMgr.Consoles of the external module whose input ModuleInputState reads.
    /// </summary>
    internal static uint guiModuleIndex;
    
    internal static bool gSNESInputInit;
    
    internal static uint guiSNESIndex;
    
    /// <summary>
    /// Raises a break and then a run on the CPU at index 1 of the Megadrive emulator, if that
    /// emulator is registered. Unlike MD68KBreak, this does not check the CPU for null.
    /// </summary>
    internal static void MDZ80Break() {
        Marmelade.Core.EmulatorMgr emulator = Marmelade.Core.ConsoleMgr.GetEmulator("Megadrive", "Gens KMod");
        if (emulator != null)
        {
            Marmelade.Core.CPUMgr cpu = emulator.GetCPU()[1];
            emulator.RaiseOnBreak(cpu);
            Marmelade.Core.ConsoleMgr.CallGlobalBreak(cpu);
            emulator.RaiseOnRun(cpu);
        }
    }
    
    /// <summary>
    /// Does the same for CPU 0, and does nothing when that CPU slot is null.
    /// </summary>
    internal static void MD68KBreak() {
        Marmelade.Core.EmulatorMgr emulator = Marmelade.Core.ConsoleMgr.GetEmulator("Megadrive", "Gens KMod");
        if (emulator != null)
        {
            Marmelade.Core.CPUMgr cpu = emulator.GetCPU()[0];
            if (cpu != null)
            {
                emulator.RaiseOnBreak(cpu);
                Marmelade.Core.ConsoleMgr.CallGlobalBreak(cpu);
                emulator.RaiseOnRun(cpu);
            }
        }
    }
    
    /// <summary>
    /// Any nonzero port maps to port index 1, and the result is 1 only when the input value is
    /// exactly 1.
    /// </summary>
    internal static uint MDInputState(uint port, uint device, uint index, uint id) {
        Marmelade.Core.InputMgr input = Marmelade.Core.ConsoleMgr.Consoles[1].GetInputMgr();
        int portIndex = port == 0u ? 0 : 1;
        if (device == 1u)
        {
            if (input.GetInputOnPort(portIndex, (int)id) == 1f)
            {
                return 1u;
            }
        }
        else if (device == 2u)
        {
            // For device 2, each index covers a block of 12 inputs. For example, index 1 with id 3
            // reads input 15.
            if (input.GetInputOnPort(portIndex, (int)index * 12 + (int)id) == 1f)
            {
                return 1u;
            }
        }
        return 0u;
    }
    
    internal static void CPUBreak(uint _uiCPUIndex) {
        if (Marmelade.Core.ConsoleMgr.RunningEmulator != null)
        {
            Marmelade.Core.EmulatorMgr emulator = Marmelade.Core.ConsoleMgr.RunningEmulator;
            // The CPU index is not range-checked here, so it must be valid for the running
            // emulator.
            Marmelade.Core.CPUMgr cpu = emulator.GetCPU()[(int)_uiCPUIndex];
            emulator.RaiseOnBreak(cpu);
            Marmelade.Core.ConsoleMgr.CallGlobalBreak(cpu);
            emulator.RaiseOnRun(cpu);
        }
    }
    
    /// <summary>
    /// Writes one value per input of the device on the given port into _pfInputValues, which must
    /// hold at least that many floats, and returns the device id. The device id returned by
    /// GetDeviceOnPort is also passed to GetDeviceInputCount.
    /// </summary>
    internal static unsafe uint ModuleInputState(uint _uiPort, uint* _uiInputCount, float* _pfInputValues) {
        Marmelade.Core.InputMgr input = Marmelade.Core.ConsoleMgr.Consoles[(int)guiModuleIndex].GetInputMgr();
        uint device = (uint)input.GetDeviceOnPort((int)_uiPort);
        uint inputCount = (uint)input.GetDeviceInputCount((int)device);
        *_uiInputCount = inputCount;
        for (uint inputIndex = 0u; inputIndex < inputCount; inputIndex++)
        {
            _pfInputValues[inputIndex] = input.GetInputOnPort((int)_uiPort, (int)inputIndex);
        }
        return device;
    }
    
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SNESSetEnvironment(uint cmd, void* data) {
        // Always returns false, for every command.
        return false;
    }
    
    internal static void SNESAudioSample(ushort _uiLeft, ushort _uiRight) {
    }
    
    /// <summary>
    /// The flag makes this run only once. It records the index of the bSNES emulator in the console
    /// list. If no console matches, guiSNESIndex keeps its current value.
    /// </summary>
    internal static unsafe void SNESInputInit(HWND__* _hWnd) {
        if (!gSNESInputInit)
        {
            gSNESInputInit = true;
            Marmelade.Core.EmulatorMgr emulator = Marmelade.Core.ConsoleMgr.GetEmulator("SNES", "bSNES");
            for (int consoleIndex = 0; consoleIndex < Marmelade.Core.ConsoleMgr.Consoles.Length; consoleIndex++)
            {
                if ((object)Marmelade.Core.ConsoleMgr.Consoles[consoleIndex] == (object)emulator)
                {
                    guiSNESIndex = (uint)consoleIndex;
                    break;
                }
            }
        }
    }
    
    internal static void SNESInputUnInit() {
        if (gSNESInputInit)
        {
            gSNESInputInit = false;
        }
    }
    
    internal static void SNESInputPoll() {
    }
    
    /// <summary>
    /// Reads one input of the pad on the given port of the bSNES console found by SNESInputInit.
    /// A multitap carries 12 inputs per pad, so index 1 with id 3 reads input 15. The input value
    /// is returned as a whole number (1 for a pressed button).
    /// </summary>
    internal static short SNESInputState(bool _bPort, uint _uiDevice, uint _uiIndex, uint _uiId) {
        Marmelade.Core.InputMgr input = Marmelade.Core.ConsoleMgr.Consoles[(int)guiSNESIndex].GetInputMgr();
        int portIndex = _bPort ? 1 : 0;
        return (short)input.GetInputOnPort(portIndex, (int)_uiIndex * 12 + (int)_uiId);
    }
}
