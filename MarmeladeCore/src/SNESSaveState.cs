/*
 * Holds one snapshot of emulator state in a natively allocated buffer. Construction stores the
 * current state, RestoreState hands the buffer back to the core, and Dispose frees it. The buffer
 * is reallocated only when the core reports a larger serialized size, and a failed store frees it,
 * which also makes IsValid false.
 */
using System;
using System.Runtime.InteropServices;

namespace Marmelade.Core
{
    unsafe public class SNESSaveState : SaveState, IDisposable
    {
        private unsafe byte* mpSaveData = null;
        /// <summary>
        /// Holds the buffer capacity, not necessarily the size of the latest state; it starts at 0,
        /// so the first store always allocates.
        /// </summary>
        private UInt32 muiSize;

        /// <summary>
        /// Takes the current state at once; IsValid tells whether it could be stored.
        /// </summary>
        public SNESSaveState()
        {
            StoreCurrentState();
        }

        private unsafe void Release()
        {
            if (mpSaveData != null)
            {
                NativeBindings.delete(mpSaveData);
                mpSaveData = null;
            }
        }

        public override String GetSaveInfo()
        {
            return null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsValid()
        {
            return mpSaveData != null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool RestoreState()
        {
            // The capacity is passed as the size, and an empty buffer fails without calling the
            // core.
            return (mpSaveData != null) ? NativeBindings.snes_unserialize(mpSaveData, muiSize) : false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool StoreCurrentState()
        {
            UInt32 uiSize = NativeBindings.snes_serialize_size();

            // A smaller or equal size reuses the buffer, and muiSize keeps the larger capacity.
            if (uiSize > muiSize)
            {
                // Resize buffer
                NativeBindings.delete(mpSaveData);
                mpSaveData = null;

                muiSize = uiSize;
                mpSaveData = (byte*)NativeBindings.@new(uiSize);
            }

            // On failure the buffer is freed and muiSize reset, so the next store allocates anew.
            if (!NativeBindings.snes_serialize(mpSaveData, muiSize))
            {
                // Have error
                NativeBindings.delete(mpSaveData);
                mpSaveData = null;
                muiSize = 0;

                return false;
            }

            return true;
        }

        /// <summary>
        /// After a failed store this gives a null buffer and a size of 0.
        /// </summary>
        protected override unsafe byte* GetData(uint* _uiSize)
        {
            *_uiSize = muiSize;
            return mpSaveData;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The native buffer is freed through this path; nothing here frees it when Dispose is
            // not called.
            if (disposing)
                Release();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
