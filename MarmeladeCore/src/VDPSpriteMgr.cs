/*
 * Builds the 80 VDPSprite objects once in the constructor, one per table index, and lists the
 * three column names their GetPropertyValue answers by index. GetSprite and GetPropertyName index
 * the arrays directly, so an out-of-range index throws IndexOutOfRangeException instead of
 * returning null.
 */
namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Lists the 80 sprites of the attribute table for the viewer.
	/// </summary>
	public class VDPSpriteMgr : SpriteMgr
	{
		Sprite[] mSprites = null;
		String[] mNames =
			{
				"Index",
				"Tiles address",
				"Link"
			};

		public VDPSpriteMgr()
		{
			mSprites = new Sprite[80];
			for(UInt32 i = 0; i < mSprites.Length; i++)
			{
				mSprites[i] = new VDPSprite(i);
			}
		}

		override public int GetSpriteCount()
		{
			return mSprites.Length;
		}
		
		override public Sprite GetSprite(int _iIndex)
		{
			return mSprites[_iIndex];
		}

		override public int GetPropertiesCount()
		{
			return mNames.Length;
		}
		
		override public String GetPropertyName(int _iIndex)
		{
			return mNames[_iIndex];
		}
		
		[return:MarshalAs(UnmanagedType.U1)]
		override public Boolean IsPropertyVisibleOnList(int _iIndex)
		{
			return true;
		}
	}
}
