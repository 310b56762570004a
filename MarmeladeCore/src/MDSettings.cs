namespace Marmelade.Core
{
	/// <summary>
	/// Settings of the Megadrive emulator: one page, the BIOS paths.
	/// </summary>
	public class MDSettings : Settings
	{
		public MDSettings()
		{
			mPages = new SettingPage[] { new BIOSSetting() };
		}
	}
}
