/*
 * Builds the list of available emulators and maps module descriptors onto the generic interfaces.
 * ConsoleMgr lazily fills a static array with the two built-in backends, followed by one
 * ModuleEmulatorMgr per XML descriptor that RefreshEmulatorList reads; GetEmulator and Consoles
 * both trigger that build. ModuleInputMgr answers input queries straight from a descriptor's port,
 * device and input name arrays. RefreshEmulatorSetting pushes a descriptor's settings into a
 * native module through its API table. RunningEmulator and the global break callback are shared
 * static slots that any caller can set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Marmelade.Core
{
	#region Input Manager
	public class ModuleInputMgr : InputMgr
	{
		#region Variables

		EmulatorModule mInfo;
		ModuleEmulatorMgr mEmuMgr;

		#endregion

		#region Constructor

		public ModuleInputMgr(EmulatorModule _Info, ModuleEmulatorMgr _EmuMgr)
		{
			mInfo = _Info;
			mEmuMgr = _EmuMgr;
		}

		#endregion

		#region PUBLIC

		#region Input

		#region Port

		public override int GetPortCount()
		{
			// A descriptor without port names reports zero ports; the same rule, where null means
			// empty, applies to device names and per-device input names below.
			return mInfo.sPortName != null ? mInfo.sPortName.Length : 0;
		}
		public override string GetPortName(int _iPortIndex)
		{
			// Only the upper bound is checked, so an index past the end yields an empty string
			// rather than an exception.
			if ((mInfo.sPortName != null) && (_iPortIndex < mInfo.sPortName.Length))
				return mInfo.sPortName[_iPortIndex];
			return string.Empty;
		}

		#endregion

		#region Device

		#region Base

		public override int GetDeviceTypeCount()
		{
			return mInfo.sDeviceName != null ? mInfo.sDeviceName.Length : 0;
		}

		public override string GetDeviceTypeName(int _iDeviceTypeIndex)
		{
			if ((mInfo.sDeviceName != null) && (_iDeviceTypeIndex < mInfo.sDeviceName.Length))
				return mInfo.sDeviceName[_iDeviceTypeIndex];
			return string.Empty;
		}

		#endregion

		#region Control

		public override int GetDeviceInputCount(int _iDeviceTypeIndex)
		{
			if ((mInfo.sDeviceInputName != null) && (_iDeviceTypeIndex < mInfo.sDeviceInputName.Length))
				return mInfo.sDeviceInputName[_iDeviceTypeIndex].Length;
			return 0;
		}

		public override string GetDeviceInputName(int _iDeviceTypeIndex,int iInputIndex)
		{
			if ((mInfo.sDeviceInputName != null) && (_iDeviceTypeIndex < mInfo.sDeviceInputName.Length))
			{
				// Both the device's row and the input index are checked, so a missing row or an
				// input past the end gives an empty name.
				if ((mInfo.sDeviceInputName[_iDeviceTypeIndex] != null) && (iInputIndex < mInfo.sDeviceInputName[_iDeviceTypeIndex].Length))
					return mInfo.sDeviceInputName[_iDeviceTypeIndex][iInputIndex];
			}
			return string.Empty;
		}

		#endregion

		#endregion

		#endregion

		#endregion
	};

	#endregion


	#region Emulator Module

	public class EmulatorModule
	{
		public string sDll;
		public string sConsole;
		public string sEmulator;
		public string sVersion;
		public string sFilters;
		public uint iTargetIndex;
		public string[] sPortName;
		public string[] sDeviceName;
		public string[][] sDeviceInputName;
		/// <summary>
		/// Paired by index with rSettings; RefreshEmulatorSetting sends only as many pairs as the
		/// shorter of the two arrays holds.
		/// </summary>
		public string[] sSettinsNames;
		public object[] rSettings;
	}

	#endregion


	public partial class ConsoleMgr
	{
		public static EmulatorMgr[] Consoles
		{
			get
			{
				// Building on first access means the array always exists here and holds at least
				// the two built-in backends.
				InitEmulator();
				return mEmulator;
			}
		}

		public static EmulatorMgr RunningEmulator
		{
			get{ return mRunningEmulator; }
			set{ mRunningEmulator = value; }
		}

		public static EmulatorMgr GetEmulator(string _sConsoleName, string _sEmulator)
		{
			InitEmulator();
			uint ui, uiMax = (uint)mEmulator.Length;
			// The scan is linear; the first entry whose console and emulator names both match
			// exactly (ordinal, case-sensitive) is returned, and null means there is no match.
			for (ui = 0; ui < uiMax; ++ui)
			{
				if ((mEmulator[ui].GetConsoleName() == _sConsoleName) && (mEmulator[ui].GetEmulatorName() == _sEmulator))
					return mEmulator[ui];
			}

			return null;
		}

		#region Global Break

		public static void SetGlobalBreakFnc(RunOnBreak _OnBreak)
		{
			mGlobalBreak = _OnBreak;
		}

		public static void CallGlobalBreak(CPUMgr _CPU)
		{
			if (mGlobalBreak != null)
				mGlobalBreak(_CPU);
		}

		#endregion

		#region Init

		private static void InitEmulator()
		{
			// The array is built once; a later RefreshEmulatorList call replaces mEmulatorModules
			// but does not rebuild this array.
			if (mEmulator == null)
			{
				RefreshEmulatorList();

				int iNumModule = (mEmulatorModules != null) ? mEmulatorModules.Length : 0;
				// Slots 0 and 1 are reserved for the built-in backends, so with three descriptors
				// the array has five entries and the modules sit at 2, 3 and 4.
				mEmulator = new EmulatorMgr[2 + iNumModule];	

				// internal emu
				mEmulator[0] = new SNESEmulatorMgr();
				mEmulator[1] = new MDEmulatorMgr();

				// external module
				if (mEmulatorModules != null)
				{
					for(int iModule = 0 ; iModule < mEmulatorModules.Length ; ++iModule)
					{
						int iFixedIndex = 2 + iModule;
						// Each module receives its own slot index, so its position in mEmulator
						// and the index it is given always agree.
						mEmulator[iFixedIndex] = new ModuleEmulatorMgr(mEmulatorModules[iModule], (uint)iFixedIndex);
					}
				}
			}
		}

		/// <summary>
		/// Reads the module descriptors (EmulatorModule as XML, one *.xml file each) of the Modules
		/// folder beside the program, in name order; a descriptor's sDll is taken relative to that
		/// folder. A descriptor that cannot be read is skipped with a message.
		/// </summary>
		public static EmulatorModule[] RefreshEmulatorList()
		{
			string sFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules");
			List<EmulatorModule> rModules = new List<EmulatorModule>();
			if (Directory.Exists(sFolder))
			{
				XmlSerializer rReader = new XmlSerializer(typeof(EmulatorModule));
				string[] asFiles = Directory.GetFiles(sFolder, "*.xml");
				// Ordinal sorting makes the module order, and so their slot indexes, independent
				// of the order in which the file system lists files; for example, B.xml sorts
				// before a.xml because uppercase letters come first.
				Array.Sort(asFiles, StringComparer.Ordinal);
				foreach (string sFile in asFiles)
				{
					try
					{
						using (FileStream rStream = File.OpenRead(sFile))
						{
							EmulatorModule rModule = (EmulatorModule)rReader.Deserialize(rStream);
							// Path.Combine keeps sDll unchanged when it is already an absolute
							// path; otherwise the path is made relative to the Modules folder.
							rModule.sDll = Path.Combine(sFolder, rModule.sDll);
							rModules.Add(rModule);
						}
					}
					catch (Exception e)
					{
						IDEFramework.ConsolePrint("Module descriptor " + sFile + " skipped: " + e.Message);
					}
				}
			}
			// With no folder or no readable descriptor, this is an empty array, not null.
			mEmulatorModules = rModules.ToArray();
			return mEmulatorModules;
		}

		/// <summary>
		/// Gives the module each setting its descriptor names, as name and text value.
		/// </summary>
		internal unsafe static void RefreshEmulatorSetting( EmulatorModule _rModule, EmulatorModuleAPI* _API,int _iEmuIndex)
		{
			// Nothing is sent when the module has no setter or the descriptor lacks either array.
			if (_API->vSetting_Set == null || _rModule.sSettinsNames == null || _rModule.rSettings == null)
				return;

			for (int i = 0; i < _rModule.sSettinsNames.Length && i < _rModule.rSettings.Length; ++i)
			{
				IntPtr pName = Marshal.StringToHGlobalAnsi(_rModule.sSettinsNames[i]);
				// Convert.ToString turns a null value into an empty string, so every name is sent
				// with some text.
				IntPtr pValue = Marshal.StringToHGlobalAnsi(Convert.ToString(_rModule.rSettings[i]));
				((delegate*<EmulatorModuleAPI*, sbyte*, sbyte*, void>)_API->vSetting_Set)(_API, (sbyte*)pName.ToPointer(), (sbyte*)pValue.ToPointer());
				// Both ANSI copies are freed as soon as the call returns, so the pointers the
				// module receives are valid only during that call.
				Marshal.FreeHGlobal(pName);
				Marshal.FreeHGlobal(pValue);
			}
		}
		#endregion

		#region Variables

		private static RunOnBreak mGlobalBreak = null;
		private static EmulatorMgr[] mEmulator = null;
		private static EmulatorModule[] mEmulatorModules = null;
		private static EmulatorMgr mRunningEmulator = null;

		#endregion
	}

};
