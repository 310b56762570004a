namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;
	
	public partial class ModuleSaveState : SaveState, IDisposable
	{
		/// <summary>
		/// The native snapshot buffer and its byte size; GetData reports both together.
		/// </summary>
		unsafe byte *mpSaveData;
		UInt32 muiSize;
		ModuleEmulatorMgr mEmu;
		/// <summary>
		/// Together with mEmu, this identifies the emulator module that the state belongs to.
		/// </summary>
		unsafe void *mHandle;
		
		public override string GetSaveInfo()
		{
			return null;
		}
		
		[return:MarshalAs(UnmanagedType.U1)]
			public unsafe bool IsValid()
		{
			return mpSaveData != null;
		}

		protected override unsafe byte *GetData(uint *_uiSize)
		{
			*_uiSize = muiSize;

			return mpSaveData;
		}
		
		/// <summary>
		/// Native memory is only released on an explicit Dispose, never on the finalizer path.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool _bEnableDispose)
		{
			// Initial by Dispose()
			if (_bEnableDispose) 
			{
				Clear();
			}
		}
		
		public void Dispose()
		{
			// Dispose by "User" (this explicit call from user source code)
			// param _bEnableDispose is true
			Dispose(true);
			
			// tell to Garbage Collector don't to call Finalize()
			GC.SuppressFinalize(this);
		}
	}

}
