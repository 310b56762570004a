// Stand-in for the C++ runtime's operator new and operator delete that the native build linked
// in. The core allocates its native-side blocks (the renderer, the input reader, save state
// buffers) through them; here they are plain unmanaged blocks from Marshal.AllocHGlobal.
using System;
using System.Runtime.InteropServices;

internal partial class NativeBindings
{
	/// <summary>
	/// Allocates an unmanaged block of _uiSize bytes, filled with zeros.
	/// </summary>
	internal static unsafe void* @new(uint _uiSize)
	{
		IntPtr pBlock = Marshal.AllocHGlobal(new IntPtr((long)_uiSize));
		byte* pByte = (byte*)pBlock.ToPointer();

		for (uint i = 0; i < _uiSize; i++)
		{
			pByte[i] = 0;
		}

		return pByte;
	}

	/// <summary>
	/// Frees a block from @new; a null block is ignored.
	/// </summary>
	internal static unsafe void delete(void* _pBlock)
	{
		if (_pBlock != null)
		{
			Marshal.FreeHGlobal((IntPtr)_pBlock);
		}
	}
}
