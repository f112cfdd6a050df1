using System;
using System.Windows.Forms;
using Xunit;
using rsseditor.windows;

namespace rsseditor.Tests
{
	public class StartTests
	{
		[Fact]
		public void Smoke()
		{
			MdiParent parent = new MdiParent();
			parent.Show();
			Application.DoEvents();
			Assert.Equal("网络南瓜", parent.Text);
			parent.Close();
		}
	}
}
