/*
 * Exposes the emulation core's BIOS file paths as string properties on a settings page, so a
 * property grid can show them and edit them with a file chooser. Each getter reads the core's
 * current path for one PathTypes_e slot into a new managed string. Each setter copies the value
 * into unmanaged ANSI memory, passes the pointer to Gens.SetPath, then frees it. No value is
 * cached here, so every read shows what the core holds at that moment.
 */
namespace Marmelade.Core
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms.Design;
	using System.Runtime.InteropServices;
	using System.Drawing.Design;


	public class BIOSSetting : SettingPage
	{
		public BIOSSetting()
			: base("BIOS")
			{

			}

		/// <summary>
		/// FileNameEditor makes the grid open a file dialog for this string, and Category groups
		/// the entries, so the Mega CD and 32X paths appear under their own headings.
		/// </summary>
		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		[Description("BIOS file for the Megadrive/Genesis emulation. Note: This BIOS is not necessary for the emulation.")]
		[DisplayName("Megadirve/Genesis"), Category("BIOS")]
		public string Megadrive
		{
			get
			{
				unsafe
				{
					// new string(sbyte*) reads bytes up to the first zero byte, so the core must
					// return a zero-terminated path.
					return new string(Gens.GetPath(Gens.PathTypes_e.PATH_MD_BIOS));
				}
			}
			set
			{
				unsafe
				{
					// StringToHGlobalAnsi allocates a zero-terminated ANSI copy; a null value
					// gives IntPtr.Zero, which is passed on as a null pointer.
					IntPtr t = Marshal.StringToHGlobalAnsi(value);

					Gens.SetPath(Gens.PathTypes_e.PATH_MD_BIOS, (sbyte*)t.ToPointer());

					// The text is freed right after the call, which relies on SetPath not keeping
					// the pointer; FreeHGlobal on IntPtr.Zero does nothing.
					Marshal.FreeHGlobal(t);
				}
			}
		}

		/// <summary>
		/// Same read and write pattern as Megadrive, for the PATH_US_BIOS slot.
		/// </summary>
		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		[DisplayName("SegaCD US")]
		[Description("BIOS for the USA Sega CD emulation. Necessary for the emulation of USA Sega CD Game.")]
		[Category("BIOS SegaCD/MegaCD")]
		public string SegaCD_US
		{
			get
			{
				unsafe
				{
					return new string(Gens.GetPath(Gens.PathTypes_e.PATH_US_BIOS));
				}
			}
			set
			{
				unsafe
				{
					IntPtr t = Marshal.StringToHGlobalAnsi(value);

					Gens.SetPath(Gens.PathTypes_e.PATH_US_BIOS, (sbyte*)t.ToPointer());

					Marshal.FreeHGlobal(t);
				}
			}
		}

		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		[DisplayName("MegaCD Euro")]
		[Description("BIOS for European Mega CD emulation. Necessary for the emulation of European Mega CD Game.")]
		[Category("BIOS SegaCD/MegaCD")]
		public string MegaCD_EU
		{
			get
			{
				unsafe
				{
					return new string(Gens.GetPath(Gens.PathTypes_e.PATH_EU_BIOS));
				}
			}
			set
			{
				unsafe
				{
					IntPtr t = Marshal.StringToHGlobalAnsi(value);

					Gens.SetPath(Gens.PathTypes_e.PATH_EU_BIOS, (sbyte*)t.ToPointer());

					Marshal.FreeHGlobal(t);
				}
			}
		}

		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		[DisplayName("MegaCD Jap")]
		[Description("BIOS for Japaneses Mega CD emulation. Necessary for the emulation of Japaneses Mega CD Game.")]
		[Category("BIOS SegaCD/MegaCD")]
		public string MegaCD_JP
		{
			get
			{
				unsafe
				{
					return new string(Gens.GetPath(Gens.PathTypes_e.PATH_JP_BIOS));
				}
			}
			set
			{
				unsafe
				{  
					IntPtr t = Marshal.StringToHGlobalAnsi(value);
					
					Gens.SetPath(Gens.PathTypes_e.PATH_JP_BIOS, (sbyte*)t.ToPointer());

					Marshal.FreeHGlobal(t);
				}
			}
		}

		/// <summary>
		/// An empty Description leaves the grid's help pane blank for the 32X entries.
		/// </summary>
		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		[DisplayName("32X Genesis")]
		[Description("")]
		[Category("BIOS 32X")]
		public string Genesis_32X
		{
			get
			{
				unsafe
				{
					return new string(Gens.GetPath(Gens.PathTypes_e.PATH_32X_68K_MD));
				}
			}
			set
			{
				unsafe
				{
					IntPtr t = Marshal.StringToHGlobalAnsi(value);

					Gens.SetPath(Gens.PathTypes_e.PATH_32X_68K_MD, (sbyte*)t.ToPointer());

					Marshal.FreeHGlobal(t);
				}
			}
		}

		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		[DisplayName("32X Master SH2")]
		[Description("")]
		[Category("BIOS 32X")]
		public string Master_32X
		{
			get
			{
				unsafe
				{
					return new string(Gens.GetPath(Gens.PathTypes_e.PATH_32X_68K_MASTER));
				}
			}
			set
			{
				unsafe
				{
					IntPtr t = Marshal.StringToHGlobalAnsi(value);

					Gens.SetPath(Gens.PathTypes_e.PATH_32X_68K_MASTER, (sbyte*)t.ToPointer());

					Marshal.FreeHGlobal(t);
				}
			}
		}

		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		[DisplayName("32X Slave SH2")]
		[Description("")]
		[Category("BIOS 32X")]
		public string Slave_32X
		{
			get
			{
				unsafe
				{
					return new string(Gens.GetPath(Gens.PathTypes_e.PATH_32X_68K_SLAVE));
				}
			}
			set
			{
				unsafe
				{
					IntPtr t = Marshal.StringToHGlobalAnsi(value);

					Gens.SetPath(Gens.PathTypes_e.PATH_32X_68K_SLAVE, (sbyte*)t.ToPointer());

					Marshal.FreeHGlobal(t);
				}
			}
		}
	}
}
