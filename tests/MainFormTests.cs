using System.Windows.Forms;
using Marmelade;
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
				Application.DoEvents();
				Assert.True(form.Visible);
				Assert.True(form.IsMdiContainer);
				form.Close();
				Application.DoEvents();
				Assert.False(form.Visible);
			}
		}
	}
}
