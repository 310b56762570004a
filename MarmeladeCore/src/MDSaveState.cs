/*
 * Holds one snapshot of the emulator state in an unmanaged buffer sized by Gens.GetStateSize.
 * StoreCurrentState fills the buffer, reusing it when the size is unchanged and reallocating it
 * otherwise. RestoreState hands the buffer back to Gens.LoadStateFromBuffer. A failed save frees
 * the buffer, after which IsValid and RestoreState report false. Dispose frees it through
 * NativeBindings.delete.
 */
namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	public class MDSaveState : SaveState, IDisposable
	{
		unsafe byte *mpSaveData;
		UInt32 muiSize;

		/// <summary>
		/// Takes the current state at once; IsValid tells whether that worked.
		/// </summary>
		public MDSaveState()
		{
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
				return Gens.LoadStateFromBuffer( mpSaveData, muiSize );
			}

			return false;
		}

		[return:MarshalAs(UnmanagedType.U1)]
		public override unsafe bool StoreCurrentState()
		{
			uint size;

			size = Gens.GetStateSize();
			// muiSize starts at 0, so the first call normally takes the else branch and allocates.
			if(size == muiSize)
			{
				// A failed save into the reused buffer drops it completely rather than keep a
				// partial state.
				if(!Gens.SaveStateToBuffer( mpSaveData, (size)) )
				{
					muiSize = 0;
					NativeBindings.delete(mpSaveData);
					mpSaveData = null;
					return false;
				}
			} else {
				if( mpSaveData != null)
				{
					NativeBindings.delete(mpSaveData);
				}

				size = Gens.GetStateSize();
				muiSize = size;

				mpSaveData = (byte*)NativeBindings.@new( size );
				if(!Gens.SaveStateToBuffer( mpSaveData, (muiSize) ) )
				{
					muiSize = 0;
					NativeBindings.delete(mpSaveData);
					mpSaveData = null;
					return false;
				}
			}

			return true;
		}

		void Clear()
		{
			unsafe
			{
				if(mpSaveData != null)
				{
					NativeBindings.delete(mpSaveData);
					mpSaveData = null;
				}
			}
		}

		/// <summary>
		/// Hands the base class the raw buffer and its byte count; the buffer stays owned here and
		/// is released by Dispose.
		/// </summary>
		protected override unsafe byte *GetData(uint *_uiSize)
		{
			*_uiSize = muiSize;

			return mpSaveData;
		}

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
