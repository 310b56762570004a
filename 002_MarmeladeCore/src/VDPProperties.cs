namespace Marmelade.Core
{
	using System;

	/// <summary>
	/// Property group shown under the "VDP" title.
	/// </summary>
	public class VDPProperties : GroupProperties
	{
		public override String GetTitles()
		{
			return "VDP";
		}
	}
}
