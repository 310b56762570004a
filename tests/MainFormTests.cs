/*
 * Drives the main window through showing and closing, and checks that a tool window follows
 * main-window moves at a fixed offset, with a move of its own setting a new offset. The assembly
 * attribute turns off parallel test runs, so these window tests run one at a time.
 */
using System.Drawing;
using System.Windows.Forms;
using Marmelade;
using Marmelade.Tools;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Marmelade.Tests
{
	public class MainFormTests
	{
		[Fact]
		public void MainWindowShowsAndCloses()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				// Pumps pending messages so that Visible reflects the show, and after the close,
				// the close.
				Application.DoEvents();
				Assert.True(form.Visible);
				Assert.True(form.IsMdiContainer);
				form.Close();
				Application.DoEvents();
				Assert.False(form.Visible);
			}
		}

		/// <summary>
		/// A tool window keeps its offset from the main window as it moves, and a move of its own
		/// sets a new offset.
		/// </summary>
		[Fact]
		public void AToolWindowFollowsTheMainWindowFromWhereItWasPut()
		{
			MainForm form = new MainForm();
			form.Show();
			ToolForm tool = new ToolForm(form, new ToolStripMenuItem());
			((Form)tool).Show();
			Application.DoEvents();
			try
			{
				Point offset = new Point(tool.Left - form.Left, tool.Top - form.Top);
				form.Location = new Point(form.Left + 10, form.Top + 5);
				Assert.Equal(new Point(form.Left + offset.X, form.Top + offset.Y), tool.Location);

				// Moving the tool by (30, 40) makes that its new offset, so the next main-window
				// move keeps the extra 30 and 40.
				tool.Location = new Point(tool.Left + 30, tool.Top + 40);
				form.Location = new Point(form.Left + 10, form.Top + 5);
				Assert.Equal(new Point(form.Left + offset.X + 30, form.Top + offset.Y + 40), tool.Location);
			}
			finally
			{
				// Teardown runs in finally so both windows are freed even when an assertion fails.
				tool.RemoveBind();
				tool.Dispose();
				TestSupport.Close(form);
			}
		}
	}
}
