namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Lists sprites for the viewer; mSprites starts null, so the count and lookup throw until it
	/// is filled.
	/// </summary>
	public class VDPSpriteMgr : SpriteMgr
	{
		Sprite[] mSprites = null;
		/// <summary>
		/// Column names for the sprite list; every one is shown in the list.
		/// </summary>
		String[] mNames =
			{
				"Index",
				"Tiles address",
				"Link"
			};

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
