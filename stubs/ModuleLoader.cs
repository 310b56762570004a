// Stand-in for Win32 module loading (KERNEL32 LoadLibraryA / FreeLibrary, and the look-up of a
// module's entry point that GetProcAddress did): an external emulator module is a .NET assembly
// here. LoadLibraryA loads it with Assembly.LoadFrom and finds its entry point, a public static
// method GetAPI(EmulatorModuleAPI*) on one of its public types; the handle it hands back is an
// opaque index into a table of loaded modules. GetModuleEntry gives that entry point as a function
// pointer; FreeLibrary drops the handle.
using System;
using System.Collections.Generic;
using System.Reflection;

internal partial class NativeBindings
{
	static List<MethodInfo> gLoadedModules = new List<MethodInfo>();

	/// <summary>
	/// Returns null when the file cannot be loaded or holds no GetAPI entry point.
	/// </summary>
	internal static unsafe HINSTANCE__* LoadLibraryA(sbyte* p0)
	{
		Assembly rAssembly;
		try
		{
			rAssembly = Assembly.LoadFrom(new string(p0));
		}
		catch (Exception)
		{
			return null;
		}

		foreach (Type rType in rAssembly.GetExportedTypes())
		{
			MethodInfo rEntry = rType.GetMethod("GetAPI", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(EmulatorModuleAPI*) }, null);
			if (rEntry != null)
			{
				gLoadedModules.Add(rEntry);
				// Handles start at 1, so that null stays the failure value.
				return (HINSTANCE__*)gLoadedModules.Count;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns 0 for a handle that is not loaded, as FreeLibrary reports a failure.
	/// </summary>
	internal static unsafe int FreeLibrary(HINSTANCE__* p0)
	{
		int iIndex = (int)p0 - 1;
		if (iIndex < 0 || iIndex >= gLoadedModules.Count || gLoadedModules[iIndex] == null)
			return 0;
		gLoadedModules[iIndex] = null;
		return 1;
	}

	/// <summary>
	/// The module's GetAPI entry point, a delegate*&lt;EmulatorModuleAPI*, void&gt;; null for a
	/// handle that is not loaded.
	/// </summary>
	internal static unsafe void* GetModuleEntry(HINSTANCE__* p0)
	{
		int iIndex = (int)p0 - 1;
		if (iIndex < 0 || iIndex >= gLoadedModules.Count || gLoadedModules[iIndex] == null)
			return null;
		return gLoadedModules[iIndex].MethodHandle.GetFunctionPointer().ToPointer();
	}
}
