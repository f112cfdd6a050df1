/*
 * Drives the MDI main window through its menus, toolbar, window list, splitter and preview pane,
 * each test starting from the fresh window and temporary working folder that UiTest sets up.
 * Private fields and methods are reached by name through Get and Call, and modal dialogs are
 * answered by a timer armed with Answer, so each Answer has to come before the click that opens
 * its dialog. Some steps invoke OnPopup, PopulateWindowMenu or OnButtonClick directly because Mono
 * runs that code only when it draws menus or handles the keyboard. Settings saved on close are
 * checked by starting a second window in the same folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using rsseditor.windows;

namespace rsseditor.Tests
{
	public class MainWindowTests : UiTest
	{
		private const string Feed = "<rss version=\"2.0\"><channel><title>Pumpkin news</title><link>http://example.org/</link>"
			+ "<description>All about pumpkins</description><item><title>Harvest</title></item></channel></rss>";

		[Fact]
		public void StartShowsMenusAndRestoresSettingsOnTheNextStart()
		{
			// The four top-level menus, in order: 文件, 视图, 窗口, 帮助.
			string[] texts = new string[] { "文件", "视图", "窗口", "帮助" };
			for(int i = 0; i < texts.Length; i++)
				Assert.Equal(texts[i], _parent.Menu.MenuItems[i].Text);
			Assert.Equal(5, ((ToolBar)Get(_parent, "toolBar1")).Buttons.Count);

			// Opening the file puts it on the recent list that the restarted window has to bring
			// back.
			string feed = WriteFile("feed.xml", Feed);
			Open(feed);
			_parent.DesktopBounds = new Rectangle(30, 40, 640, 480);
			// Compares against the bounds the window actually took, not the requested rectangle.
			Rectangle bounds = _parent.DesktopBounds;
			_parent.Close();
			// The working folder is the test's own folder, so this file comes from this close
			// only.
			Assert.True(File.Exists("MdiParent_settings.bin"));

			// A second window in the same folder reads the settings back; recent entries carry
			// their index, "0 " for the newest.
			_parent = Start();
			Assert.Equal("0 " + feed, Menu("_mnuFileRecents").MenuItems[0].Text);
			Assert.Equal(bounds, _parent.DesktopBounds);
		}

		[Fact]
		public void MenuItemsAndToolBarButtonsRunTheirActions()
		{
			// The About box is modal, so the timer has to be armed before the click; OK closes it
			// and _modalSeen keeps it.
			Answer(DialogResult.OK, null);
			Menu("_mnuHelpAbout").PerformClick();
			Assert.IsType<about>(_modalSeen);

			// Mono's toolbar clicks a grey button from the keyboard: 保存 with no document does nothing.
			ToolBar toolBar = (ToolBar)Get(_parent, "toolBar1");
			// Button 2 is 保存, clicked with no document: an exception would fail the test through
			// UiTest's unhandled-exception mode, and button 0 then creates an RSS window.
			Call(toolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(toolBar.Buttons[2]));
			Call(toolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(toolBar.Buttons[0]));
			Assert.IsType<FormWindowKindRss>(Active);

			// The drop-down of the new button holds copies of the 新建 entries.
			((ContextMenu)Get(_parent, "_cmNewFile")).MenuItems[1].PerformClick();
			Assert.IsType<FormWindowKindOpml>(Active);
		}

		[Fact]
		public void SaveAndCloseFollowTheActiveDocument()
		{
			ToolBarButton saveButton = (ToolBarButton)Get(_parent, "_tbSave");
			// With no child window both entries start disabled.
			Assert.False(Menu("_mnuFileSave").Enabled);
			Assert.False(Menu("_mnuFileClose").Enabled);

			Open(WriteFile("feed.xml", Feed));
			Assert.True(Menu("_mnuFileClose").Enabled);
			// A freshly opened document is not dirty, so Close is on while Save stays off.
			Assert.False(saveButton.Enabled);

			// Mono shows the menu of a maximized window merged from copies made before the edit.
			MenuItem copy = Menu("_mnuFile").CloneMenu();
			// Setting Dirty alone has to enable both the menu entry and the toolbar button.
			Active.Dirty = true;
			Assert.True(Menu("_mnuFileSave").Enabled);
			Assert.True(saveButton.Enabled);
			// The copy was made while Save was off; it only picks up the new state when its popup
			// runs.
			Call(copy, "OnPopup", EventArgs.Empty);
			Assert.True(copy.MenuItems[4].Enabled);
		}

		[Fact]
		public void SaveCloseAndThePaneFollowTheDocumentPickedFromTheWindowListOrLeftInFront()
		{
			Open(WriteFile("feed.xml", Feed));
			// Different titles let the window text and the pane show which document is in front.
			Open(WriteFile("second.xml", Feed.Replace("Pumpkin news", "Second news")));

			// Mono fills 窗口's list of documents when it draws the menu.
			MenuItem windowMenu = Menu("_mnuWindow");
			Call(windowMenu, "PopulateWindowMenu");
			// Entry 3 of the filled list activates the first document, and the pane switches to
			// it.
			windowMenu.MenuItems[3].PerformClick();
			Assert.Contains("Pumpkin news", PaneText());

			// Closing the front document leaves the second one active and the pane follows it.
			Menu("_mnuFileClose").PerformClick();
			Assert.Equal("Second news", ((Form)Active).Text);
			Assert.Contains("Second news", PaneText());
			Active.Dirty = true;
			Assert.True(Menu("_mnuFileSave").Enabled);

			// The remaining document is dirty, so closing asks first; No discards the edit.
			Answer(DialogResult.No, null);
			Menu("_mnuFileClose").PerformClick();
			Assert.Empty(_parent.MdiChildren);
			Assert.False(Menu("_mnuFileClose").Enabled);
			Assert.False(Menu("_mnuFileSave").Enabled);
			// With no document left the pane is emptied.
			Assert.Equal(string.Empty, PaneText());
		}

		[Fact]
		public void CloseAsksToSaveADirtyDocument()
		{
			string feed = WriteFile("feed.xml", Feed);
			Open(feed);
			Active.Dirty = true;

			// Cancel on the save question leaves the window open.
			Answer(DialogResult.Cancel, null);
			Menu("_mnuFileClose").PerformClick();
			Assert.Equal("保存", _modalSeen.Text);
			Assert.Single(_parent.MdiChildren);

			((rsscreator.Xml.RssChannel)Active.Object).Title = "Saved on close";
			// Yes writes the document to the file it was opened from before closing, as the edited
			// title in the file shows.
			Answer(DialogResult.Yes, null);
			Menu("_mnuFileClose").PerformClick();
			Assert.Empty(_parent.MdiChildren);
			Assert.Contains("Saved on close", File.ReadAllText(feed));

			Open(feed);
			Active.Dirty = true;
			// No closes without saving.
			Answer(DialogResult.No, null);
			Menu("_mnuFileClose").PerformClick();
			Assert.Empty(_parent.MdiChildren);
		}

		[Fact]
		public void ExitOffersToSaveAndCancelKeepsTheProgramOpen()
		{
			// Entry 0 of 新建 makes a new channel, which has no file yet.
			Menu("_mnuFileNew").MenuItems[0].PerformClick();
			Active.Dirty = true;

			Answer(DialogResult.Cancel, null);
			Menu("_mnuFileExit").PerformClick();
			Assert.NotNull(_modalSeen);
			Assert.True(_parent.Visible);

			// Yes, and then no OK in the save dialog, keeps it open too.
			Answer(DialogResult.Yes, null);
			Menu("_mnuFileExit").PerformClick();
			Assert.True(_parent.Visible);

			// No discards the document, the exit goes on and the settings are written.
			Answer(DialogResult.No, null);
			Menu("_mnuFileExit").PerformClick();
			Assert.False(_parent.Visible);
			Assert.True(File.Exists("MdiParent_settings.bin"));
		}

		[Fact]
		public void ExitSavesEachDirtyDocumentInItsOwnFile()
		{
			string first = WriteFile("feed.xml", Feed);
			string second = WriteFile("second.xml", Feed);
			Open(first);
			// Kept because Active moves to the second window once it opens.
			IChildWindow firstWindow = Active;
			Open(second);
			((rsscreator.Xml.RssChannel)firstWindow.Object).Title = "First edited";
			((rsscreator.Xml.RssChannel)Active.Object).Title = "Second edited";

			// The timer answers Yes to the question asked for each dirty document in turn.
			Answer(DialogResult.Yes, null);
			Menu("_mnuFileExit").PerformClick();
			Assert.False(_parent.Visible);
			Assert.Contains("First edited", File.ReadAllText(first));
			Assert.Contains("Second edited", File.ReadAllText(second));
		}

		[Fact]
		public void RecentFilesKeepNineNewestFirstWithoutDuplicatesAndReopen()
		{
			// The copy is made before the list changes, so the check at its popup shows it
			// refreshes itself.
			MenuItem copy = Menu("_mnuFile").CloneMenu();
			// Trace with a limit of nine: after ten names the list is file9..file1, file0 dropped;
			// file5 again moves to the front instead of repeating; feed then leads with file5,
			// file9 next, and file1 drops out.
			for(int i = 0; i < 10; i++)
				Call(_parent, "UpdateRecentFileList", "file" + i + ".xml");
			string feed = WriteFile("feed.xml", Feed);
			Call(_parent, "UpdateRecentFileList", "file5.xml");
			Call(_parent, "UpdateRecentFileList", feed);

			Menu.MenuItemCollection entries = Menu("_mnuFileRecents").MenuItems;
			Assert.Equal(9, entries.Count);
			Assert.Equal("0 " + feed, entries[0].Text);
			Assert.Equal("1 file5.xml", entries[1].Text);
			Assert.Equal("2 file9.xml", entries[2].Text);

			// The copy of 文件 that Mono merges for a maximized window takes the list when it opens.
			Call(copy, "OnPopup", EventArgs.Empty);
			// Entry 6 of the copy is its recent-files submenu; its first entry reopens feed.
			Assert.Equal(9, copy.MenuItems[6].MenuItems.Count);
			copy.MenuItems[6].MenuItems[0].PerformClick();
			Assert.Equal("Pumpkin news", ((Form)Active).Text);
		}

		[Fact]
		public void WindowMenuArrangesTheDocuments()
		{
			// One RSS and one OPML document to arrange.
			Menu("_mnuFileNew").MenuItems[0].PerformClick();
			Menu("_mnuFileNew").MenuItems[1].PerformClick();
			Menu("_mnuWindowVertAlign").PerformClick();
			// Lets the tiling layout run before the windows are inspected.
			Application.DoEvents();

			Form[] children = _parent.MdiChildren;
			Assert.Equal(FormWindowState.Normal, children[0].WindowState);
			Assert.NotEqual(children[0].Location, children[1].Location);
		}

		[Fact]
		public void RefreshWritesThePreviewAndTheSplitterCollapsesThePane()
		{
			Assert.Equal(string.Empty, PaneText());
			Open(WriteFile("feed.xml", Feed));
			((rsscreator.Xml.RssChannel)Active.Object).Title = "Pumpkin update";
			// Refresh writes rssfeed.xml and rssfeed.html into the working folder from the edited
			// document, not from the file on disk.
			Menu("_mnuViewRefresh").PerformClick();
			string pane = PaneText();

			// The pane is up to date when the click returns.
			Assert.Equal(File.ReadAllText("rssfeed.xml"), pane);
			string html = File.ReadAllText("rssfeed.html");
			Assert.Contains("Pumpkin update", html);
			Assert.Contains("Harvest", html);

			// Each splitter click toggles the pane; the second one has to restore its earlier
			// height.
			Control splitter = (Control)Get(_parent, "splitter1");
			Control browser = (Control)Get(_parent, "_axWebBrowserXml");
			int height = browser.Height;
			Click(splitter);
			Assert.False(browser.Visible);
			Click(splitter);
			Assert.True(browser.Visible);
			Assert.Equal(height, browser.Height);
		}

		/// <summary>
		/// Sends a left-button press and release straight to the control's protected handlers, with
		/// no real mouse input.
		/// </summary>
		private static void Click(Control control)
		{
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 10, 2, 0);
			Call(control, "OnMouseDown", e);
			Call(control, "OnMouseUp", e);
		}
	}
}
