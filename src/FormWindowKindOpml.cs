/*
 * MDI child window that edits one OpmlDocument in a tree view, with a property grid beside it.
 * Open either loads a document from a URI or creates an empty one. In both cases the document's
 * PropertyChanged is wired so that edits set a refresh flag and the Dirty property. Dirty then
 * raises this window's PropertyChanged for the host. Switching tabs updates the checked View menu
 * item and repopulates the tree when the refresh flag is set. The IChildWindow members expose the
 * filename, the document and the stylesheet name to the host.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using rsscreator.Xml;
using rsscreator.form;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Xsl;
using rsscreator;

namespace rsseditor.windows
{
	public class FormWindowKindOpml : System.Windows.Forms.Form, rsseditor.IChildWindow
	{
		private System.ComponentModel.IContainer components;
		private rsscreator.Xml.OpmlDocument _opmlDocument;
		private MenuItem _mnuView;
		private ImageList _imageList;
		private MainMenu _mainMenu;
		private TabPage _tbTechnical;
		private TreeViewOpmlDocument _tvOutline;
		private string _filename = string.Empty;
		private bool _refreshViews = false;
		private bool _isChannelDirty = false;
		private MenuItem _lastSelectedView;
		private Splitter splitter2;
		private PropertyGrid _propertyGrid;
		private System.Windows.Forms.TabControl _tabControl;
		private ContextMenu _cmTreeView;
		private MenuItem menuItem3;
		private MenuItem _mnuFile;

		public FormWindowKindOpml()
		{
			//
			// Required für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			// Built before the MDI parent maximizes the window and merges its menu.
			PopulateViewMenu();
		}

		/// <summary>
		/// Errors from parsing or loading are shown in a message box. In that case the previous
		/// document and grid selection stay in place.
		/// </summary>
		private void LoadChannel(string location)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				Uri uri = new Uri(location);
				_opmlDocument = new OpmlDocument(uri);
				_opmlDocument.PropertyChanged += new PropertyChangedEventHandler(_opmlDocument_PropertyChanged);
				_propertyGrid.SelectedObject = _opmlDocument;
				_filename = uri.Host.Length == 0 ? location : string.Empty;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			// This runs after the catch, so the wait cursor is reset even when loading fails.
			Cursor = Cursors.Default;
		}

		private void PopulateTreeViewRoot()
		{
			_tvOutline.Populate(_opmlDocument);
		}

		private void RefreshView()
		{
			PopulateTreeViewRoot();
		}

		/// <summary>
		/// Only absolute http or https addresses reach Process.Start, which opens them with the
		/// shell's default handler. Null, relative or other-scheme input is ignored.
		/// </summary>
		private void OpenHyperlink(string url)
		{
			Uri uri;
			if (null == url || !Uri.TryCreate(url, UriKind.Absolute, out uri))
				return ;

			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
				return ;

			Process.Start(uri.AbsoluteUri);
		}

		private void NewChannel()
		{
			_opmlDocument = new OpmlDocument();
			_opmlDocument.PropertyChanged += new PropertyChangedEventHandler(_opmlDocument_PropertyChanged);
			_propertyGrid.SelectedObject = _opmlDocument;
			
			_filename = string.Empty;
		}

		private void CloseChannel()
		{
			_opmlDocument = null;
			_propertyGrid.SelectedObject = null;
			_tvOutline.Nodes.Clear();
			Text = ProductName;
			Dirty = false;
		}

		private void PopulateViewMenu()
		{
			// The loop walks the tabs backwards and inserts each item at index 0, so the View
			// items keep tab order ahead of any existing items. Each tab's Tag holds its menu
			// item, which the tab-change handler uses to check it.
			for (int i = _tabControl.TabPages.Count-1; i>=0; i--)
			{
				TabPage tabPage = _tabControl.TabPages[i];
				MenuItem mnu = new MenuItem(tabPage.Text);
				mnu.Click += new EventHandler(OnViewMenuItemClick);
				tabPage.Tag = mnu;
				_mnuView.MenuItems.Add(0, mnu);
			}
		}

		private void _tvOutline_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (null == e.Node)
				return ;

			TreeViewOpmlDocument.TreeNodeOpmlOutline node = e.Node as TreeViewOpmlDocument.TreeNodeOpmlOutline;
			// A node without an outline item shows the whole document in the grid. Otherwise the
			// grid edits that outline.
			_propertyGrid.SelectedObject = null == node.OpmlOutlineItem ? _opmlDocument : (object)node.OpmlOutlineItem;
		}

		private void _opmlDocument_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The tree is not rebuilt here. The flag defers it to the next qualifying tab switch.
			_refreshViews = true;
			Dirty = true;
		}

		private void _tvOutline_DoubleClick(object sender, EventArgs e)
		{
			if (null == _tvOutline.SelectedNode)
				return ;

			OpmlOutline outline = _tvOutline.SelectedNode.Tag as OpmlOutline;

			if (null == outline || null == outline.XmlUrl)
				return ;

			OpenHyperlink(outline.XmlUrl);
		}

		private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (null != _lastSelectedView)
				_lastSelectedView.Checked = false;

			((MenuItem)_tabControl.SelectedTab.Tag).Checked = true;
			_lastSelectedView = _tabControl.SelectedTab.Tag as MenuItem;

			// Index 0 never triggers a refresh, and the flag is cleared only after RefreshView
			// runs.
			if (_tabControl.SelectedIndex > 0 && _refreshViews)
			{
				RefreshView();
				_refreshViews = false;
			}
		}

		/// <summary>
		/// Matching is by caption text, so tab captions must be unique for the right tab to be
		/// chosen.
		/// </summary>
		private void OnViewMenuItemClick(object sender, EventArgs e)
		{
			foreach (TabPage tabPage in _tabControl.TabPages)
				if (tabPage.Text == ((MenuItem)sender).Text)
				{
					_tabControl.SelectedTab = tabPage;
					break;
				}
		}

		private void _axWebBrowserHtml_BeforeNavigate2(object sender, AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2Event e)
		{
			if (e.uRL.ToString().IndexOf("http://") != -1)
			{
				e.cancel = true;
				OpenHyperlink(e.uRL.ToString());
			}
		}
		
		private void _actClose_Update(object sender, EventArgs e)
		{
			Dirty = false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormWindowKindOpml));
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this._mainMenu = new System.Windows.Forms.MainMenu();
			this._mnuFile = new System.Windows.Forms.MenuItem();
			this._mnuView = new System.Windows.Forms.MenuItem();
			this._tbTechnical = new System.Windows.Forms.TabPage();
			this._tvOutline = new rsscreator.form.TreeViewOpmlDocument(this.components);
			this._cmTreeView = new System.Windows.Forms.ContextMenu();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this._propertyGrid = new System.Windows.Forms.PropertyGrid();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._tbTechnical.SuspendLayout();
			this._tabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// _imageList
			// 
			this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._imageList.ImageSize = new System.Drawing.Size(16, 16);
			this._imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _mainMenu
			// 
			this._mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this._mnuFile,
																					  this._mnuView});
			// 
			// _mnuFile
			// 
			this._mnuFile.Index = 0;
			this._mnuFile.MergeType = System.Windows.Forms.MenuMerge.Remove;
			this._mnuFile.Text = "文件";
			// 
			// _mnuView
			// 
			this._mnuView.Index = 1;
			this._mnuView.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this._mnuView.Text = "视图";
			// 
			// _tbTechnical
			// 
			this._tbTechnical.Controls.Add(this._tvOutline);
			this._tbTechnical.Controls.Add(this.splitter2);
			this._tbTechnical.Controls.Add(this._propertyGrid);
			this._tbTechnical.ImageIndex = 6;
			this._tbTechnical.Location = new System.Drawing.Point(4, 4);
			this._tbTechnical.Name = "_tbTechnical";
			this._tbTechnical.Size = new System.Drawing.Size(596, 401);
			this._tbTechnical.TabIndex = 1;
			this._tbTechnical.Text = "设计";
			this._tbTechnical.ToolTipText = "显示设计视图";
			// 
			// _tvOutline
			// 
			this._tvOutline.AllowDrop = true;
			this._tvOutline.ContentType = rsscreator.form.TreeViewOpmlDocument.ContentTypes.Url;
			this._tvOutline.ContextMenu = this._cmTreeView;
			this._tvOutline.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tvOutline.FullRowSelect = true;
			this._tvOutline.LabelEdit = true;
			this._tvOutline.Location = new System.Drawing.Point(0, 0);
			this._tvOutline.Name = "_tvOutline";
			this._tvOutline.Size = new System.Drawing.Size(343, 401);
			this._tvOutline.TabIndex = 6;
			this._tvOutline.ViewStyle = rsscreator.form.TreeViewOpmlDocument.ViewStyles.List;
			this._tvOutline.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(_tvOutline_AfterSelect);
			this._tvOutline.DoubleClick += new System.EventHandler(_tvOutline_DoubleClick);
			// 
			// _cmTreeView
			// 
			this._cmTreeView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItem3});
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			this.menuItem3.Text = "&New Item";
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitter2.Location = new System.Drawing.Point(343, 0);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(4, 401);
			this.splitter2.TabIndex = 5;
			this.splitter2.TabStop = false;
			// 
			// _propertyGrid
			// 
			this._propertyGrid.CommandsVisibleIfAvailable = true;
			this._propertyGrid.Dock = System.Windows.Forms.DockStyle.Right;
			this._propertyGrid.LargeButtons = false;
			this._propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this._propertyGrid.Location = new System.Drawing.Point(347, 0);
			this._propertyGrid.Name = "_propertyGrid";
			this._propertyGrid.Size = new System.Drawing.Size(249, 401);
			this._propertyGrid.TabIndex = 0;
			this._propertyGrid.Text = "propertyGrid1";
			this._propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this._propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			// 
			// _tabControl
			// 
			this._tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this._tabControl.Controls.Add(this._tbTechnical);
			this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tabControl.ImageList = this._imageList;
			this._tabControl.ItemSize = new System.Drawing.Size(67, 19);
			this._tabControl.Location = new System.Drawing.Point(0, 0);
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this._tabControl.ShowToolTips = true;
			this._tabControl.Size = new System.Drawing.Size(604, 428);
			this._tabControl.TabIndex = 4;
			this._tabControl.SelectedIndexChanged += new System.EventHandler(_tabControl_SelectedIndexChanged);
			// 
			// FormWindowKindOpml
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(604, 428);
			this.Controls.Add(this._tabControl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this._mainMenu;
			this.Name = "FormWindowKindOpml";
			this.Text = "Opml 文档";
			this._tbTechnical.ResumeLayout(false);
			this._tabControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region ChildWindow

		string rsseditor.IChildWindow.XsltStyleSheet
		{
			get
			{
				return "rsseditor.opml.xslt";
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		string rsseditor.IChildWindow.Filename
		{
			get
			{
				return _filename;
			}
			set
			{
				_filename = value;
			}
		}

		/// <summary>
		/// The title from the document head is used when it is non-empty. Otherwise the fixed
		/// caption is used. Values set through the setter only reach base.Text.
		/// </summary>
		public override string Text
		{
			get
			{
				if (null != _opmlDocument && null != _opmlDocument.Head.Title && _opmlDocument.Head.Title.Length > 0)
					return _opmlDocument.Head.Title;

				return "Opml Document";
			}
			set
			{
				base.Text = value;
			}
		}

		void rsseditor.IChildWindow.Close()
		{
			Close();
		}

		void rsseditor.IChildWindow.Refresh()
		{
			RefreshView();
		}

		public void Open(System.Uri uri)
		{
			if (null != uri)
				LoadChannel(uri.AbsoluteUri);
			else
				NewChannel();
		}

		public bool Dirty
		{
			get { return _isChannelDirty; }
			// PropertyChanged fires on every assignment, even when the value is unchanged, with an
			// empty property name.
			set
			{
				_isChannelDirty = value;
				if (null != PropertyChanged)
					PropertyChanged(this, new PropertyChangedEventArgs(""));
			}
		}

		rsscreator.Xml.IPersistentManager rsseditor.IChildWindow.Object
		{
			get
			{
				return _opmlDocument;
			}
		}

		void rsseditor.IChildWindow.Show()
		{
			Show();
		}
		#endregion

		public class TreeNodeOpml : System.Windows.Forms.TreeNode
		{
			private OpmlOutline _outline;

			public TreeNodeOpml()
			{
			}

			public TreeNodeOpml(string text) : base(text)
			{
			}

			public TreeNodeOpml(string text, int imageIndex, int selectedImageIndex) : base(text, imageIndex, selectedImageIndex)
			{
			}

			public virtual void AddDummyNode()
			{
				Nodes.Add(new FormWindowKindOpml.TreeNodeOpml("@@Dummy@@"));
			}

			/// <summary>
			/// The placeholder is removed only when it is the sole child, so nodes with real
			/// children are left untouched.
			/// </summary>
			public virtual void RemoveDummyNode()
			{
				if (Nodes.Count == 1 && Nodes[0].Text == "@@Dummy@@")
					Nodes[0].Remove();
			}

			public virtual OpmlOutline Outline
			{
				get { return _outline; }
				set { _outline = value; }
			}
		}

		private delegate void LoadChannelDelegate(string location);
	}
}
