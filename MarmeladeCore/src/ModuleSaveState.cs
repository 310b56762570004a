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

		/// <summary>
		/// Takes the module's current state straight away, so IsValid tells whether that worked.
		/// </summary>
		public unsafe ModuleSaveState(ModuleEmulatorMgr _Emu, void *_hEmu)
		{
			mEmu = _Emu;
			mHandle = _hEmu;
			StoreCurrentState();
		}
		
		public override string GetSaveInfo()
		{
			return null;
		}
		
		[return:MarshalAs(UnmanagedType.U1)]
			public unsafe bool IsValid()
		{
			return mpSaveData != null;
		}

		[return:MarshalAs(UnmanagedType.U1)]
		public override unsafe bool RestoreState()
		{
			if(mpSaveData != null)
			{
				return ((delegate*<void*, byte*, uint, bool>)mEmu.GetAPI()->vSaveState_Load)(mHandle, mpSaveData, muiSize);
			}

			return false;
		}

		/// <summary>
		/// The buffer is kept when the module's state size has not changed; a failed save
		/// releases it, so IsValid reports false afterwards.
		/// </summary>
		[return:MarshalAs(UnmanagedType.U1)]
		public override unsafe bool StoreCurrentState()
		{
			uint uiSize = ((delegate*<void*, uint>)mEmu.GetAPI()->vSaveState_Init)(mHandle);
			if(uiSize != muiSize || mpSaveData == null)
			{
				Clear();
				mpSaveData = (byte*)NativeBindings.@new(uiSize);
				muiSize = uiSize;
			}

			if(!((delegate*<void*, byte*, uint, bool>)mEmu.GetAPI()->vSaveState_Save)(mHandle, mpSaveData, muiSize))
			{
				Clear();
				return false;
			}

			return true;
		}

		unsafe void Clear()
		{
			if(mpSaveData != null)
			{
				NativeBindings.delete(mpSaveData);
			}
			mpSaveData = null;
			muiSize = 0;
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
