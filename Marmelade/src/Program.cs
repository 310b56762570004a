using System;
using System.Windows.Forms;

namespace Marmelade
{
	static class Program
	{
		/// <summary>
		/// The main entry point: the main window runs the program until it is closed.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			MainForm form = new MainForm();
			form.HoldOnBreak = true;
			Application.Run(form);
		}
	}
}
