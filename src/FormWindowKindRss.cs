/*
 * A child editor window for one RSS channel. Open either loads an RssChannel from a location or
 * creates an empty one. The channel is edited in a property grid on the first tab, and its items
 * are listed on the second tab. Each channel PropertyChanged sets _refreshViews and Dirty. The
 * list view is rebuilt only when the user switches to the second tab after such a change. The View
 * menu gets one entry per tab, linked through the tab's Tag, and the entry for the selected tab is
 * checked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;
using System.Xml;
using System.Collections.Specialized;

using rsscreator.Xml;

namespace rsseditor.windows
{
	public class FormWindowKindRss : System.Windows.Forms.Form, IChildWindow
	{
        #region Non-public Inner classes
        [Serializable]
        public class RssGeneratorFormSettings
        {
            public RssGeneratorFormSettings()
            {
                _recentFileList = new System.Collections.Specialized.StringCollection();
                this.ProxySettings = new NetworkCredentialInfo();
                // The proxy address starts from the system's default proxy. User, password and
                // domain stay unset until assigned.
                this.ProxySettings.Uri = System.Net.WebProxy.GetDefaultProxy().Address;
            }

            public NetworkCredentialInfo ProxySettings
            {
                get {return _proxySettings;}
                set {_proxySettings = value;}
            }

			private System.Drawing.Rectangle _desktopBounds;
			public System.Drawing.Rectangle DesktopBounds
			{
				get {return _desktopBounds;}
				set {_desktopBounds = value;}
			}

            private System.Collections.Specialized.StringCollection _recentFileList;
            public System.Collections.Specialized.StringCollection RecentFileList
			{
				get {return _recentFileList;}
				set {_recentFileList = value;}
			}
            private NetworkCredentialInfo _proxySettings;

            [Serializable]
            public class NetworkCredentialInfo
            {
                private string _user;
                private string _password;
                private string _domain;
                private System.Uri _uri;

                /// <summary>
                /// The getter builds a new NetworkCredential from the three fields on every read,
                /// so changing the returned object does not change these settings. A null
                /// assignment is ignored and keeps the previous values.
                /// </summary>
                public System.Net.NetworkCredential NetworkCredential
                {
                    get { return new System.Net.NetworkCredential(_user, _password, _domain); }
                    set
                    {
                        if (value == null)
                            return;

                        _user      = value.UserName;
                        _password  = value.Password;
                        _domain    = value.Domain;
                    }
                }

                public string Username
                {
                    get { return _user; }
                    set { _user = value; }
                }
                public string Password
                {
                    get { return _password; }
                    set { _password = value; }
                }
                public string Domain
                {
                    get { return _domain; }
                    set { _domain = value; }
                }
                public System.Uri Uri
                {
                    get { return _uri; }
                    set { _uri = value; }
                }
            }
        }
        #endregion

        #region Event handlers
        // declare delegate type
        private delegate void LoadChannelDelegate(string location);
        #endregion

        #region Member Variables
        private RssChannel _rssChannel;
        private string _filename = string.Empty;
        private string _fileDialogFilter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tbTechnical;

        /// <summary>
        /// Set when the channel changes or is replaced, and cleared only after the preview list has
        /// been rebuilt in _tabControl_SelectedIndexChanged.
        /// </summary>
        private bool _refreshViews = false;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ListView _lvFeed;
        /// <summary>
        /// Backing field for Dirty. LoadChannel, CloseChannel and _actClose_Update write it
        /// directly, so they do not raise PropertyChanged.
        /// </summary>
        private bool _isChannelDirty = false;
        private System.Windows.Forms.MenuItem _mnuFile;
        private System.Windows.Forms.MenuItem _mnuView;

        /// <summary>
        /// Handed to every RssChannel built in LoadChannel. Nothing in this class assigns it, so it
        /// stays null here.
        /// </summary>
        private System.Net.WebProxy _webProxy = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList _imageList;
        private System.Windows.Forms.TabPage _tbPreview;
        private System.Windows.Forms.PropertyGrid _propertyGrid;
        private System.Windows.Forms.MainMenu _mainMenu;
        /// <summary>
        /// The View menu item that currently carries the check mark, so it can be unchecked when
        /// another tab is selected.
        /// </summary>
        private MenuItem _lastSelectedView;
        private RssGeneratorFormSettings _settings;
        #endregion

        #region Construction
        public FormWindowKindRss()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // No channel is loaded yet, so the Text getter returns this value unchanged.
            this.Text = ProductName;
            // Built before the MDI parent maximizes the window and merges its menu.
            PopulateViewMenu();
        }
        #endregion

        #region Private implementation
        /// <summary>
        /// Only absolute http or https addresses start a process. A relative link such as
        /// "news/1.html", or any other scheme, is ignored without a message.
        /// </summary>
        private void OpenHyperlink(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                return;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                return;
            Process.Start(uri.AbsoluteUri);
        }

        private void LoadChannel(string location)
        {
            this.Cursor = Cursors.WaitCursor;
            // Any failure while loading or parsing is reported in a message box and swallowed,
            // leaving the previous channel, its filename and its dirty flag in place. The cursor
            // reset after the catch always runs because nothing is rethrown.
            try
            {
                Uri uri = new Uri(location);
                _rssChannel = new RssChannel(uri, _webProxy);
                // Edits made through the property grid raise this event, which marks the window
                // dirty and schedules a preview refresh.
                _rssChannel.PropertyChanged += new PropertyChangedEventHandler(_rssChannel_PropertyChanged);

                _propertyGrid.SelectedObject = _rssChannel;
                PopulateListView();

                _filename = uri.Host.Length == 0 ? location : string.Empty;
                _isChannelDirty = false;
                // The Text getter prefers a non-empty channel title, so this string is shown only
                // when the title is null or empty.
                this.Text = _rssChannel.ToString();
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            this.Cursor = Cursors.Default;
        }
        private void PopulateListView()
        {
            // BeginUpdate and EndUpdate suppress repainting while the list is cleared and
            // refilled. _rssChannel must not be null here.
            _lvFeed.BeginUpdate();
            _lvFeed.Items.Clear();
            foreach(IRssItem item in _rssChannel.Items)
            {
                //"Title","Description","Date","Category"
                ListViewItem lvItem = new ListViewItem(item.Title);
                // The item is kept in Tag so that a double-click can recover its link.
                lvItem.Tag = item;
                lvItem.SubItems.Add(item.Description);
                // Dates are shown converted to UTC in the current culture's default format.
                lvItem.SubItems.Add(item.PubDate.ToUniversalTime().ToString());
                lvItem.SubItems.Add(item.Category);

                _lvFeed.Items.Add(lvItem);
            }
            _lvFeed.EndUpdate();
        }
        private void RefreshView()
        {
            PopulateListView();
        }
        private void NewChannel()
        {
            // create a new document
            _rssChannel = new rsscreator.Xml.RssChannel();
            _rssChannel.PropertyChanged += new PropertyChangedEventHandler(_rssChannel_PropertyChanged);
            _propertyGrid.SelectedObject = _rssChannel;
            _filename = string.Empty;
            // The list view is not cleared here. It is rebuilt the next time the preview tab is
            // selected, and the dirty flag is left unchanged.
            _refreshViews = true;
        }
        private void OpenChannelLocal(string filename)
        {
            try
            {
                // A null filename opens a file dialog, and cancelling it returns without changing
                // the window.
                if (filename==null)
                {
                    OpenFileDialog open = new OpenFileDialog();
                    // Set filter for file extension and default file extension
                    open.Filter = this._fileDialogFilter;
                    open.RestoreDirectory = true;
                    if ( open.ShowDialog() != DialogResult.OK)
                        return;
                    filename = open.FileName;
                }
                try
                {
                    // LoadChannel takes the filename and clears the dirty flag only once the
                    // channel has loaded.
                    LoadChannel(filename);
                }
                catch (Exception ex)
                {
                    // The inner catch only writes to debug output. The outer catch shows any
                    // failure from the dialog itself.
                    Debug.Write(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void CloseChannel()
        {
            _rssChannel = null;
            _propertyGrid.SelectedObject = null;
            _lvFeed.Items.Clear();
            // With _rssChannel now null, the Text getter falls back to this product name.
            this.Text = ProductName;
            _isChannelDirty = false;
        }
        #endregion


        #region UI event overrides
        // Let's populate all our tabpages in the Options/Views menu
        private void PopulateViewMenu()
		{
            // Let's populate all our tabpages in the Options/Views menu
            for(int i = _tabControl.TabPages.Count-1; i>=0;i--)
			{
                // Walking backwards and inserting each item at index 0 keeps the menu in tab
                // order, ahead of any items already in the View menu. With two tabs, i=1 inserts
                // tab 1 at 0, then i=0 inserts tab 0 at 0, giving tab 0, tab 1.
                System.Windows.Forms.TabPage tabPage = _tabControl.TabPages[i];
				MenuItem mnu = new MenuItem(tabPage.Text);
				mnu.Click += new EventHandler(this.OnViewMenuItemClick);
				// The Tag links each tab to its menu item. The selection handler casts it back to
				// MenuItem.
				tabPage.Tag = mnu;
				_mnuView.MenuItems.Add(0,mnu);
			}
		}

        private void _rssChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _refreshViews = true;
            // Going through the property raises this window's PropertyChanged, not just the flag.
            Dirty = true;
        }

        private void _lvFeed_DoubleClick(object sender, System.EventArgs e)
        {
            if (_lvFeed.SelectedItems.Count == 0)
                return;

            // Only items that are actual RssItem instances with a non-null Link are opened. Other
            // IRssItem implementations are ignored.
            RssItem selItem = _lvFeed.SelectedItems[0].Tag as RssItem;
            if (selItem != null && selItem.Link!=null)
                OpenHyperlink(selItem.Link);
        }

        private void _tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_lastSelectedView!=null)
                _lastSelectedView.Checked = false;
            ((MenuItem)_tabControl.SelectedTab.Tag).Checked = true;
            _lastSelectedView = _tabControl.SelectedTab.Tag as MenuItem;

            // Index 0 is the design tab with the property grid, which needs no rebuild. Only the
            // preview tab triggers PopulateListView, and only once per batch of changes.
            if (_tabControl.SelectedIndex > 0 && _refreshViews)
            {
                RefreshView();
                _refreshViews = false;
            }
        }
        private void OnViewMenuItemClick(object sender, System.EventArgs e)
        {
            // Tabs are matched by caption text. If two tabs shared a caption, the first one would
            // be selected.
            foreach(System.Windows.Forms.TabPage page in _tabControl.TabPages)
                if (page.Text == ((MenuItem)sender).Text)
                {
                    _tabControl.SelectedTab = page;
                    break;
                }
        }

        private void _actClose_Update(object sender, EventArgs e)
        {
            // Clears the flag without notifying PropertyChanged listeners.
            _isChannelDirty = false;
        }
        #endregion


        #region Windows Form Designer generated code
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container owns the image list, so disposing it releases the tab
			// icons.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormWindowKindRss));
            this._imageList = new System.Windows.Forms.ImageList(this.components);
            this._propertyGrid = new System.Windows.Forms.PropertyGrid();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tbTechnical = new System.Windows.Forms.TabPage();
            this._tbPreview = new System.Windows.Forms.TabPage();
            this._lvFeed = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this._mainMenu = new System.Windows.Forms.MainMenu();
            this._mnuFile = new System.Windows.Forms.MenuItem();
            this._mnuView = new System.Windows.Forms.MenuItem();
            this._tabControl.SuspendLayout();
            this._tbTechnical.SuspendLayout();
            this._tbPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // _imageList
            // 
            this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this._imageList.ImageSize = new System.Drawing.Size(16, 16);
            this._imageList.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // _propertyGrid
            // 
            this._propertyGrid.CommandsVisibleIfAvailable = true;
            this._propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._propertyGrid.LargeButtons = false;
            this._propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this._propertyGrid.Location = new System.Drawing.Point(0, 0);
            this._propertyGrid.Name = "_propertyGrid";
            this._propertyGrid.Size = new System.Drawing.Size(596, 401);
            this._propertyGrid.TabIndex = 0;
            this._propertyGrid.Text = "propertyGrid1";
            this._propertyGrid.ToolbarVisible = false;
            this._propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            this._propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            // 
            // _tabControl
            // 
            this._tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this._tabControl.Controls.Add(this._tbTechnical);
            this._tabControl.Controls.Add(this._tbPreview);
            this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabControl.ImageList = this._imageList;
            this._tabControl.Location = new System.Drawing.Point(0, 0);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.ShowToolTips = true;
            this._tabControl.Size = new System.Drawing.Size(604, 428);
            this._tabControl.TabIndex = 4;
            this._tabControl.SelectedIndexChanged += new System.EventHandler(this._tabControl_SelectedIndexChanged);
            // 
            // _tbTechnical
            // 
            this._tbTechnical.Controls.Add(this._propertyGrid);
            this._tbTechnical.ImageIndex = 6;
            this._tbTechnical.Location = new System.Drawing.Point(4, 4);
            this._tbTechnical.Name = "_tbTechnical";
            this._tbTechnical.Size = new System.Drawing.Size(596, 401);
            this._tbTechnical.TabIndex = 1;
            this._tbTechnical.Text = "设计";
            this._tbTechnical.ToolTipText = "显示设计窗口";
            // 
            // _tbPreview
            // 
            this._tbPreview.Controls.Add(this._lvFeed);
            this._tbPreview.ImageIndex = 7;
            this._tbPreview.Location = new System.Drawing.Point(4, 4);
            this._tbPreview.Name = "_tbPreview";
            this._tbPreview.Size = new System.Drawing.Size(596, 401);
            this._tbPreview.TabIndex = 0;
            this._tbPreview.Text = "预览";
            this._tbPreview.ToolTipText = "显示RSS频道项目";
            // 
            // _lvFeed
            // 
            this._lvFeed.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                      this.columnHeader1,
                                                                                      this.columnHeader2,
                                                                                      this.columnHeader3,
                                                                                      this.columnHeader4});
            this._lvFeed.Dock = System.Windows.Forms.DockStyle.Fill;
            this._lvFeed.FullRowSelect = true;
            this._lvFeed.GridLines = true;
            this._lvFeed.Location = new System.Drawing.Point(0, 0);
            this._lvFeed.MultiSelect = false;
            this._lvFeed.Name = "_lvFeed";
            this._lvFeed.Size = new System.Drawing.Size(596, 401);
            this._lvFeed.TabIndex = 0;
            this._lvFeed.View = System.Windows.Forms.View.Details;
            this._lvFeed.DoubleClick += new System.EventHandler(this._lvFeed_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Title";
            this.columnHeader1.Width = 96;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Description";
            this.columnHeader2.Width = 152;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Date";
            this.columnHeader3.Width = 121;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Category";
            this.columnHeader4.Width = 102;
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
            // FormWindowKindRss
            // 
            this.AllowDrop = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(604, 428);
            this.Controls.Add(this._tabControl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this._mainMenu;
            this.Name = "FormWindowKindRss";
            this.Text = "Rss 文档";
            this._tabControl.ResumeLayout(false);
            this._tbTechnical.ResumeLayout(false);
            this._tbPreview.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion
        #endregion

        #region IChildWindow Members
        string IChildWindow.XsltStyleSheet
        {
            // Returns a fixed name string regardless of the loaded channel.
            get { return "rsseditor.gotdotnet.xslt"; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        string IChildWindow.Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        /// <summary>
        /// For a channel titled "Daily", the window shows "Daily". A null or empty title falls back
        /// to the text last assigned.
        /// </summary>
        public override string Text
        {
            get
            {
                if (_rssChannel != null && _rssChannel.Title != null && _rssChannel.Title.Length > 0)
                    return _rssChannel.Title;
                return base.Text;
            }
            set { base.Text = value; }
        }

        void IChildWindow.Close()
        {
            this.Close();
        }

        void IChildWindow.Refresh()
        {
            RefreshView();
        }

        /// <summary>
        /// A null URI starts an empty channel. Otherwise the absolute URI string goes to
        /// LoadChannel, which reports its own errors.
        /// </summary>
        public void Open(System.Uri uri)
        {
            if (uri != null)
                LoadChannel(uri.AbsoluteUri);
            else
                NewChannel();
        }

        public bool Dirty
        {
            get { return _isChannelDirty; }
            set
            {
                _isChannelDirty = value;
                // Raised on every assignment, even when the value is unchanged. The empty property
                // name signals that any property may have changed.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(""));
            }
        }

        IPersistentManager IChildWindow.Object
        {
            // Null before Open or after CloseChannel.
            get { return _rssChannel; }
        }

        void IChildWindow.Show()
        {
            this.Show();
        }
        #endregion
	}
}
