/*
 * Covers the RSS document window: a feed opened from a local file or fetched over HTTP from a
 * dropped URL fills a list with one row per item, a save writes in place and reopens with the same
 * values, a non-RSS file brings a message, and a new channel edited in the grid shows in the
 * preview tab reached through the merged 视图 menu.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using rsscreator.Xml;
using rsseditor.windows;

namespace rsseditor.Tests
{
	public class RssTests : UiTest
	{
		/// <summary>
		/// Three items: one with every field, one whose date carries a +0200 offset, and one with
		/// neither description nor date.
		/// </summary>
		private const string Feed = "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Pumpkin news</title>"
			+ "<link>http://example.org/</link><description>All about pumpkins</description>"
			+ "<item><title>Harvest</title><link>http://example.org/harvest</link><description>The harvest is in</description>"
			+ "<category>Farm</category><pubDate>Sat, 07 Sep 2002 09:42:31 GMT</pubDate></item>"
			+ "<item><title>Pie</title><description>A recipe</description><pubDate>Sun, 08 Sep 2002 11:00:00 +0200</pubDate></item>"
			+ "<item><title>Seeds</title></item></channel></rss>";

		private ListView Rows
		{
			get { return (ListView)Get(Active, "_lvFeed"); }
		}

		private void AssertFeedRows()
		{
			Assert.Equal("Pumpkin news", ((Form)Active).Text);
			Assert.Equal(3, Rows.Items.Count);
			// Columns are title, description, date and category; the date is shown with the
			// current culture's format.
			string[] first = new string[] { "Harvest", "The harvest is in", new DateTime(2002, 9, 7, 9, 42, 31).ToString(), "Farm" };
			for(int i = 0; i < first.Length; i++)
				Assert.Equal(first[i], Rows.Items[0].SubItems[i].Text);
			// 11:00 at +0200 is listed as 09:00, the same instant in UTC.
			Assert.Equal(new DateTime(2002, 9, 8, 9, 0, 0).ToString(), Rows.Items[1].SubItems[2].Text);
			// An item without pubDate keeps a zero date.
			Assert.Equal(0, ((IRssItem)Rows.Items[2].Tag).PubDate.Ticks);
		}

		[Fact]
		public void OpenLocalFileListsItsItemsAndJoinsTheRecentFiles()
		{
			string path = WriteFile("feed.xml", Feed);
			Open(path);

			Assert.IsType<FormWindowKindRss>(Active);
			AssertFeedRows();
			Assert.Equal("0 " + path, Menu("_mnuFileRecents").MenuItems[0].Text);
		}

		[Fact]
		public void OpenFromTheWebTakesADroppedUrl()
		{
			HttpListener listener = new HttpListener();
			// Random.Next excludes its upper bound, so the port lies in 20000-39999.
			int port = new Random().Next(20000, 40000);
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			// Only one request is awaited, which is all the open makes.
			listener.BeginGetContext(new AsyncCallback(Serve), listener);

			// The dropped text holds two URLs on separate lines; the dialog is expected to take
			// only the first.
			Answer(DialogResult.OK, "http://127.0.0.1:" + port + "/feed.xml\nhttp://127.0.0.1/other.xml");
			Menu("_mnuFileOpenRemote").PerformClick();
			// The feed is already loaded when the click returns, so the listener can go.
			listener.Close();

			FormOpenUrl dialog = (FormOpenUrl)_modalSeen;
			Assert.Equal("http://127.0.0.1:" + port + "/feed.xml", dialog.Uri.AbsoluteUri);
			// OK is enabled only while the box holds a URL; emptying it disables the button.
			Assert.True(((Button)Get(dialog, "_pbOK")).Enabled);
			((TextBox)Get(dialog, "_textUrl")).Text = string.Empty;
			Assert.False(((Button)Get(dialog, "_pbOK")).Enabled);

			Assert.IsType<FormWindowKindRss>(Active);
			AssertFeedRows();
		}

		/// <summary>
		/// Runs on a pool thread and answers the single request with the feed as UTF-8 XML.
		/// </summary>
		private static void Serve(IAsyncResult result)
		{
			HttpListenerContext context = ((HttpListener)result.AsyncState).EndGetContext(result);
			byte[] body = Encoding.UTF8.GetBytes(Feed);
			context.Response.ContentType = "text/xml";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		[Fact]
		public void SaveWritesTheFileInPlaceAndItOpensWithTheSameValues()
		{
			string path = WriteFile("feed.xml", Feed);
			Open(path);
			RssChannel channel = (RssChannel)Active.Object;
			// Changing the description alone enables Save.
			channel.Description = "Edited";
			Assert.True(Menu("_mnuFileSave").Enabled);

			Menu("_mnuFileSave").PerformClick();
			Assert.False(Menu("_mnuFileSave").Enabled);
			Assert.False(Active.Dirty);

			// Closing and reopening reads the saved file back from disk.
			Menu("_mnuFileClose").PerformClick();
			Open(path);
			AssertFeedRows();
			RssChannel reopened = (RssChannel)Active.Object;
			Assert.Equal("Edited", reopened.Description);
			Assert.Equal("http://example.org/", reopened.Link);
			Assert.Equal("http://example.org/harvest", reopened.Items[0].Link);
			// Pie has no link in the source, and the save does not give it one.
			Assert.Null(reopened.Items[1].Link);
		}

		[Fact]
		public void AFileThatIsNotRssShowsAMessageAndNoChannel()
		{
			Answer(DialogResult.OK, null);
			Open(WriteFile("page.xml", "<html><body/></html>"));

			Assert.NotNull(_modalSeen);
			Assert.Null(_parent.ActiveMdiChild);
		}

		[Fact]
		public void NewChannelEditedInTheGridShowsInThePreviewTab()
		{
			// Entry 0 of 新建 makes a channel that starts unmodified, so Save stays off.
			Menu("_mnuFileNew").MenuItems[0].PerformClick();
			Form window = (Form)Active;
			Assert.False(Menu("_mnuFileSave").Enabled);

			RssChannel channel = (RssChannel)((PropertyGrid)Get(window, "_propertyGrid")).SelectedObject;
			channel.Title = "Fresh";
			RssItem item = new RssItem();
			item.Title = "First";
			channel.Items.Add(item);
			Assert.True(Menu("_mnuFileSave").Enabled);

			// The 视图 menu the user sees is the parent's merged with the maximized window's.
			Menu shown = (Menu)typeof(Form).GetProperty("ActiveMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_parent, null);
			MenuItem view = shown.MenuItems[2];
			Assert.Equal(new string[] { "设计", "预览", "-", "刷新" }, new string[] { view.MenuItems[0].Text, view.MenuItems[1].Text, view.MenuItems[2].Text, view.MenuItems[3].Text });
			// 预览 selects tab 1, whose list already shows the item added above.
			view.MenuItems[1].PerformClick();
			Assert.Equal(1, ((TabControl)Get(window, "_tabControl")).SelectedIndex);
			Assert.Equal("First", Rows.Items[0].Text);
			Assert.Equal("Fresh", window.Text);
		}
	}
}
