namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	public partial class ModuleMemoryMap : MemoryMap
	{
		/// <summary>
		/// Memory map backed by an emulator module; each action first checks that the module's API
		/// provides the matching function.
		/// </summary>
		ModuleEmulatorMgr mEmu;
		unsafe void *mHandle;

		override public void Clear()
		{
			unsafe
			{
				// Clearing is skipped silently when the module has no clear_map function.
				if(mEmu.GetAPI()->clear_map != 0)
				{
					IDEFramework.DoBigTask( "Clear...", TaskClearMap, null);
				}
			}
		}
		
		[return:MarshalAs(UnmanagedType.U1)]
		override public Boolean Save(String _sMapFile)
		{
			unsafe
			{
				// Returns false without starting a task when the module cannot save maps.
				if(mEmu.GetAPI()->save_map == 0)
				{
					return false;
				}
			}
			
			object []p = { _sMapFile };
			
			// The task result is unboxed to Boolean, so TaskSaveMap must return a bool.
			return (Boolean)IDEFramework.DoBigTask( "Save...", TaskSaveMap, p );
		}
		
		[return:MarshalAs(UnmanagedType.U1)]
		override public bool Load(String _sMapFile, [MarshalAs(UnmanagedType.U1)]bool _bIgnoreSrcFile)
		{
			unsafe
			{
				if(mEmu.GetAPI()->load_map == 0)
				{
					return false;
				}
			}
			
			// Arguments are packed in the order TaskLoadMap reads them: file first, then the
			// ignore flag.
			object []p = { _sMapFile, _bIgnoreSrcFile };
			
			return (Boolean)IDEFramework.DoBigTask( "Load...", TaskLoadMap, p );
		}
	}

}
