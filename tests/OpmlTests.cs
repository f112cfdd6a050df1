/*
 * Covers the OPML document window: a file loads into a tree whose root node stands for the
 * document and whose other nodes carry OpmlOutline objects in Tag, edits in the property grid or
 * tree labels reach the document and mark the window dirty, a save reopens through the recent list
 * with the same tree, Refresh goes through the OPML stylesheet, and a non-OPML file brings a
 * message.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using rsscreator.form;
using rsscreator.Xml;
using rsseditor.windows;

namespace rsseditor.Tests
{
	public class OpmlTests : UiTest
	{
		/// <summary>
		/// Two levels: News holds two feeds and Blogs has no children, so nesting, xmlUrl and an
		/// empty branch all get checked.
		/// </summary>
		private const string Outline = "<?xml version=\"1.0\"?><opml version=\"1.1\"><head><title>My feeds</title></head><body>"
			+ "<outline text=\"News\"><outline text=\"Pumpkins\" xmlUrl=\"http://example.org/pumpkins.xml\"/>"
			+ "<outline text=\"Squash\" xmlUrl=\"http://example.org/squash.xml\"/></outline>"
			+ "<outline text=\"Blogs\"/></body></opml>";

		private TreeViewOpmlDocument Tree
		{
			// Read anew each time so it follows whichever window is active.
			get { return (TreeViewOpmlDocument)Get(Active, "_tvOutline"); }
		}

		/// <summary>
		/// The tree shape expected both after opening and after a save and reopen.
		/// </summary>
		private void AssertTree(string title)
		{
			TreeNode root = Tree.Nodes[0];
			Assert.Single(Tree.Nodes);
			Assert.Equal(title, root.Text);
			Assert.Null(root.Tag);
			Assert.Equal(new string[] { "News", "Blogs" }, new string[] { root.Nodes[0].Text, root.Nodes[1].Text });
			Assert.Equal("Squash", root.Nodes[0].Nodes[1].Text);
			Assert.Equal("http://example.org/squash.xml", ((OpmlOutline)root.Nodes[0].Nodes[1].Tag).XmlUrl);
			Assert.Empty(root.Nodes[1].Nodes);
		}

		[Fact]
		public void OpenLocalFileShowsTheNestedOutlines()
		{
			Open(WriteFile("feeds.opml", Outline));

			Assert.IsType<FormWindowKindOpml>(Active);
			AssertTree("My feeds");
			Assert.Equal("My feeds", ((Form)Active).Text);
		}

		[Fact]
		public void SelectingANodeShowsItsPropertiesAndEditsMarkTheWindowDirty()
		{
			Open(WriteFile("feeds.opml", Outline));
			PropertyGrid grid = (PropertyGrid)Get(Active, "_propertyGrid");
			OpmlDocument document = (OpmlDocument)Active.Object;

			// A nested node shows its outline in the grid; the root shows the document itself.
			Tree.SelectedNode = Tree.Nodes[0].Nodes[0].Nodes[0];
			OpmlOutline outline = (OpmlOutline)grid.SelectedObject;
			Assert.Equal("Pumpkins", outline.Text);
			Tree.SelectedNode = Tree.Nodes[0];
			Assert.Same(document, grid.SelectedObject);
			// Selecting nodes alone does not dirty the window.
			Assert.False(Active.Dirty);

			// Set on the object, not through the grid, so the window has to be listening to the
			// outline itself.
			outline.XmlUrl = "http://example.org/gourds.xml";
			Assert.True(Active.Dirty);
			Assert.True(Menu("_mnuFileSave").Enabled);

			document.Head.Title = "Renamed";
			Assert.Equal("Renamed", ((Form)Active).Text);

			// A label edit on the second top-level node renames the matching outline.
			Call(Tree, "OnAfterLabelEdit", new NodeLabelEditEventArgs(Tree.Nodes[0].Nodes[1], "Diaries"));
			Assert.Equal("Diaries", document.Outlines[1].Text);
		}

		[Fact]
		public void SaveWritesOpmlThatOpensWithTheSameTree()
		{
			string path = WriteFile("feeds.opml", Outline);
			Open(path);
			OpmlDocument document = (OpmlDocument)Active.Object;
			document.Head.Title = "Saved feeds";

			// Saves in place to the opened path, after which Save is off again.
			Menu("_mnuFileSave").PerformClick();
			Assert.False(Menu("_mnuFileSave").Enabled);
			Menu("_mnuFileClose").PerformClick();
			Assert.Empty(_parent.MdiChildren);

			// Entry 0 is the file just saved, reopened from disk.
			Menu("_mnuFileRecents").MenuItems[0].PerformClick();
			AssertTree("Saved feeds");
		}

		[Fact]
		public void RefreshShowsTheOutlinesThroughTheOpmlStylesheet()
		{
			Open(WriteFile("feeds.opml", Outline));
			Menu("_mnuViewRefresh").PerformClick();

			string html = File.ReadAllText("rssfeed.html");
			Assert.Contains("My feeds", html);
			Assert.Contains("http://example.org/squash.xml", html);
		}

		[Fact]
		public void AFileThatIsNotOpmlShowsAMessage()
		{
			// The error message is modal, so it is answered before opening; no window is left
			// open.
			Answer(DialogResult.OK, null);
			Open(WriteFile("feed.opml", "<rss version=\"2.0\"><channel/></rss>"));

			Assert.NotNull(_modalSeen);
			Assert.Null(_parent.ActiveMdiChild);
		}
	}
}
