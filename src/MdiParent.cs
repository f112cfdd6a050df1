/*
 * Hosts the MDI main window of an editor for OPML and RSS documents, with a web browser docked at
 * the bottom that previews the active document. Toolbar buttons and menu items are bound to
 * actions whose Execute events all reach OnActionExecuted, which dispatches to the new, open,
 * save, close, refresh, about and exit routines and then re-evaluates which actions are enabled.
 * Each document lives in a child window created by kind and tracked in _activeWindow through
 * OnMdiChildActivate, which moves the PropertyChanged subscription and re-renders the preview.
 * Window bounds, the recent-file list and proxy settings are read back in OnLoad and written in
 * OnClosed through a binary formatter restricted by SettingsBinder.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Threading;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net;
using rsscreator.Xml;
using rsseditor.Actions;
using AxSHDocVw;

namespace rsseditor.windows
{
	public class MdiParent : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton _tbLoad;
		private System.Windows.Forms.ToolBarButton _tbSave;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBarButton _tbNew;
		private System.Windows.Forms.ToolBarButton _tbAbout;
		private System.Windows.Forms.ToolBarButton _tbRefresh;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem _mnuFileExit;
		private System.Windows.Forms.MenuItem _mnuFile;
		private System.Windows.Forms.MenuItem _mnuHelp;
		private System.Windows.Forms.MenuItem _mnuHelpAbout;
		private System.Windows.Forms.MenuItem _mnuFileNew;
		private System.Windows.Forms.MenuItem _mnuFileOpen;
		private System.Windows.Forms.MenuItem _mnuFileSave;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem _mnuView;
		private System.Windows.Forms.MenuItem _mnuFileOpenRemote;
		private System.Windows.Forms.MenuItem _mnuFileClose;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem _mnuViewRefresh;
		private System.Windows.Forms.MainMenu _mainMenu;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem _mnuFileRecents;
		private FormSettings	_settings;
		private System.Windows.Forms.MenuItem _mnuWindow;
		private System.Windows.Forms.MenuItem _mnuWindowCascade;
		private System.Windows.Forms.MenuItem _mnuWindowHorzAlign;
		private System.Windows.Forms.MenuItem _mnuWindowVertAlign;
		private System.Windows.Forms.ContextMenu _cmNewFile;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.ContextMenu _cmOpenFile;
		private rsscreator.form.CollapsibleSplitter splitter1;
		private AxSHDocVw.AxWebBrowser _axWebBrowserXml;
		private System.Windows.Forms.ImageList _imageList;
		private rsseditor.Actions.ActionList _actionList;
		private rsseditor.Actions.Action _actNew;
		private rsseditor.Actions.Action _actOpenLocal;
		private rsseditor.Actions.Action _actOpenRemote;
		private rsseditor.Actions.Action _actSaveLocal;
		private rsseditor.Actions.Action _actExit;
		private rsseditor.Actions.Action _actRefresh;
		private rsseditor.Actions.Action _actAbout;
		private rsseditor.Actions.Action _actClose;

		private delegate	void LoadChannelDelegate(string location);

		/// <summary>
		/// Two filter pairs: FilterIndex 1 selects *.opml and 2 selects *.xml, which
		/// SaveChannelLocal relies on when presetting the filter from the window type.
		/// </summary>
		private string				_fileDialogFilter = "opml files (*.opml)|*.opml| rss files (*.xml)|*.xml";
		/// <summary>
		/// Set only by OnMdiChildActivate; null when no MDI child is active or the active child is
		/// not an IChildWindow, which QueryUIStatus turns into disabled refresh, close and save
		/// actions.
		/// </summary>
		private IChildWindow		_activeWindow = null;
		/// <summary>
		/// Built in ExchangeSettings from the loaded proxy address and credential; stays null when
		/// the settings file cannot be read.
		/// </summary>
		private	WebProxy			_webProxy = null;

		/// <summary>
		/// Opens a local path or URL in a new child window and returns true only when creation,
		/// loading, refresh and showing all succeed; any exception closes the half-built window and
		/// is shown in a message box instead of propagating. The child kind is chosen from the
		/// extension of the absolute URI, so an extension other than .opml or .xml yields no window
		/// and the Open call fails into the catch.
		/// </summary>
		private bool OpenDocument(string location)
		{
			this.Cursor = Cursors.WaitCursor;
			IChildWindow window = null;
			bool opened = false;
			
			try
			{
				Uri uri = new Uri(location);

				window = CreateChildWindow(uri.AbsoluteUri);
				window.Open(uri);

				window.Filename = uri.Host.Length==0 ? location : string.Empty;
				
				window.Refresh();
				window.Show();
				opened = true;
			}
			catch(Exception e)
			{
				if(window!=null)
					window.Close();
				MessageBox.Show(e.Message);
			}

			this.Cursor = Cursors.Default;
			return opened;
		}

		/// <summary>
		/// Enables refresh and close only while a child is active, and save only when that child
		/// also reports unsaved changes; called after every action, activation change and child
		/// property change.
		/// </summary>
		private void QueryUIStatus()
		{
			_actRefresh.Enabled = _activeWindow!=null;
			_actClose.Enabled = _activeWindow!=null;
			_actSaveLocal.Enabled = _activeWindow!=null && _activeWindow.Dirty;
		}

		private void OpenHyperlink(string url)
		{
			Process.Start(url);
		}
		
		/// <summary>
		/// Creates an empty document of the given kind; the empty Filename makes the first save
		/// show the save dialog.
		/// </summary>
		private void NewDocument(WindowKind windowKind)
		{
			IChildWindow window = CreateChildWindow(windowKind);

			_tbSave.Enabled = false;
			window.Filename = string.Empty;
			window.Open(null);
			window.Show();
		}

		/// <summary>
		/// Chooses the window kind by case-insensitive extension, so a.OPML opens as OPML and
		/// feed.Xml as RSS; any other extension returns null, which callers hit when they use the
		/// result.
		/// </summary>
		private IChildWindow CreateChildWindow(string path)
		{
			IChildWindow window = null;

			if(Path.GetExtension(path).ToLower()==".opml")
				window = CreateChildWindow(WindowKind.Opml);
			else
			if(Path.GetExtension(path).ToLower()==".xml")
				window = CreateChildWindow(WindowKind.Rss);

			return window;
		}

		/// <summary>
		/// Both kinds get the same wiring: maximized inside this form, Closing routed to
		/// OnChildClosing for the unsaved-changes prompt, and LostFocus and Closed routed to
		/// OnChildActivated. A kind outside the two cases returns null; the wait cursor is reset in
		/// finally either way.
		/// </summary>
		private IChildWindow CreateChildWindow(WindowKind windowKind)
		{
			IChildWindow	window = null;

			Cursor.Current = Cursors.WaitCursor;
	
			try
			{
				switch(windowKind)
				{
					case WindowKind.Opml:
						FormWindowKindOpml	opmlWindow = new FormWindowKindOpml();
						opmlWindow.MdiParent = this;
						opmlWindow.WindowState = FormWindowState.Maximized;
						opmlWindow.Closing += new System.ComponentModel.CancelEventHandler(OnChildClosing);
						opmlWindow.LostFocus += new EventHandler(OnChildActivated);
						opmlWindow.Closed += new EventHandler(OnChildActivated);
	
						window = opmlWindow;
						break;

					case WindowKind.Rss:
						FormWindowKindRss	rssWindow = new FormWindowKindRss();
						rssWindow.MdiParent = this;
						rssWindow.WindowState = FormWindowState.Maximized;
						rssWindow.Closing += new System.ComponentModel.CancelEventHandler(OnChildClosing);
						rssWindow.LostFocus += new EventHandler(OnChildActivated);
						rssWindow.Closed += new EventHandler(OnChildActivated);
	
						window = rssWindow;
						break;
				}
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			return window;
		}

		/// <summary>
		/// With a null filename the open dialog supplies one, and cancelling it does nothing. The
		/// path is added to the recent list only when OpenDocument reports success; OpenDocument
		/// shows its own errors, so the inner catch only writes to debug output.
		/// </summary>
		private void OpenChannelLocal(string filename)
		{
				try
				{
					if(filename==null)
					{
						// 显示“文件打开”对话框
						OpenFileDialog openFileDialog = new OpenFileDialog();
						openFileDialog.Filter = this._fileDialogFilter;
						openFileDialog.RestoreDirectory = true;

						if(openFileDialog.ShowDialog()!=DialogResult.OK)
							return;
						filename = openFileDialog.FileName;
					}

					try
					{
						if(OpenDocument(filename))
							UpdateRecentFileList(filename);
					}
					catch(Exception e)
					{
						Debug.Write(e.Message);
					}
				}
				catch(Exception e)
				{
					MessageBox.Show(e.Message);
				}
		}

		/// <summary>
		/// Saves to the window's Filename, asking for one first when it is empty. Cancelling the
		/// dialog returns with Dirty still true, which OnChildClosing reads to keep the window
		/// open. After a successful save the path moves to the top of the recent list and Dirty is
		/// cleared.
		/// </summary>
		private void SaveChannelLocal(IChildWindow window)
		{
			if(window.Filename == string.Empty)
			{
				// 如果是新频道，显示“文件保存”对话框
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = this._fileDialogFilter;
				saveFileDialog.RestoreDirectory = true;
			
				if(window.GetType() == typeof(FormWindowKindOpml))
					saveFileDialog.FilterIndex = 1;
				else 
				if(window.GetType() == typeof(FormWindowKindRss))
					saveFileDialog.FilterIndex = 2;

				if(saveFileDialog.ShowDialog()!=DialogResult.OK)
					return;	
				
				window.Filename = saveFileDialog.FileName;
			}

			// 保存频道
			window.Object.Save(window.Filename);

			UpdateRecentFileList(window.Filename);
			window.Dirty = false;
		}

		/// <summary>
		/// Opens a document from a URL entered in FormOpenUrl, which also supplies the window kind,
		/// so no extension check applies. Filename is left empty so saving asks for a local file;
		/// any failure closes the new window and shows the message, and the cursor is reset in
		/// finally.
		/// </summary>
		private void OpenChannelNet()
		{
			IChildWindow window = null;
			try
			{
				// 显示URL打开对话框
				FormOpenUrl	fOpenUrl = new FormOpenUrl();
				if(fOpenUrl.ShowDialog() != DialogResult.OK)
					return;

				this.Cursor = Cursors.WaitCursor;

				window = CreateChildWindow(fOpenUrl.WindowKind);

				// URL to open
				window.Open(fOpenUrl.Uri);

				window.Filename = string.Empty;
				window.Refresh();
				window.Show();
			}
			catch(Exception e)
			{
				if(window!=null)
					window.Close();
				MessageBox.Show(e.Message);
			}
			finally
			{
				// Anyway
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Only reachable while _actClose is enabled, which QueryUIStatus ties to a non-null
		/// _activeWindow. Close raises Closing, so the save prompt in OnChildClosing can still
		/// cancel it.
		/// </summary>
		private void CloseChannel()
		{
			_activeWindow.Close();
			this.Text = "网络南瓜";
		}

		private void ShowAboutDialog()
		{
			new about().ShowDialog();
		}

		/// <summary>
		/// Stores or loads the settings in a file named after the form type,
		/// MdiParent_settings.bin, relative to the current working directory. Storing overwrites
		/// the file after copying the current DesktopBounds; loading restores the bounds and
		/// rebuilds _webProxy from the saved address and credential.
		/// </summary>
		private void ExchangeSettings(bool store)
		{
			string path = this.GetType().Name + "_settings.bin";

			Stream stream = null;
			BinaryFormatter bf = new BinaryFormatter();
			// The binder limits which types the stream may name; a rejected type throws, and the
			// catch then falls back to a fresh FormSettings, as it does on a missing file or a
			// failed store.
			bf.Binder = new SettingsBinder();
			try
			{
				if(store)
				{
					stream = File.Open(path, FileMode.Create);
					_settings.DesktopBounds = this.DesktopBounds;
					bf.Serialize(stream, _settings);
				}
				else
				{
					stream = File.Open(path, FileMode.Open);
					_settings = (FormSettings)bf.Deserialize(stream);
					this.DesktopBounds = _settings.DesktopBounds;
					_webProxy = new WebProxy(_settings.ProxySettings.Uri);
					_webProxy.Credentials = _settings.ProxySettings.NetworkCredential;
				}
			}
			catch(Exception)
			{
				// Since we're using "open existing" file mode, 
				// the exceptions are probably caused by the file
				// doesn't exists.

				_settings = new FormSettings();
			}
			finally
			{
				if(stream!=null)
				{
					stream.Close();
				}
			}
		}

		/// <summary>
		/// UpdateRecentFileList
		/// 
		/// path != null
		///		查找path是否已陈存在于settings.RecentFileList
		///			如果存在 删除已经存在的行
		///		
		///		插入一行path
		///	
		/// 
		/// 绑定_mnuFileRecents到settings.RecentFileList
		/// </summary>
		/// <param name="path">Path to be updated</param>
		private void UpdateRecentFileList(string path)
		{
			// A null path only rebuilds the menu from the stored list, as OnLoad does at start-up.
			// StringCollection compares with case-sensitive equality, so C:\a.opml and c:\a.opml
			// stay separate entries.
			if(path != null)
			{
				// Remove dup
				if(_settings.RecentFileList.Contains(path))
					_settings.RecentFileList.Remove(path);

				_settings.RecentFileList.Insert(0, path);
			}
			_mnuFileRecents.MenuItems.Clear();

			// Labels are the zero-based counter, a space and the path, e.g. "0 C:\a.opml";
			// OnRecentMenuItemClick strips the first two characters to get the path back, which
			// holds because at most nine entries, 0 to 8, are shown. The stored list itself is not
			// trimmed.
			int entries = 0;
			foreach(string filename in _settings.RecentFileList)
			{
				MenuItem menuItem = new MenuItem(entries++ + " " + filename, new EventHandler(OnRecentMenuItemClick));
				_mnuFileRecents.MenuItems.Add(menuItem);

				if(entries==9)		// Coz' numerous accelerator keys
				{					// support 1~9, so we only display
					break;			// 9 items
				}
			}
		}
		
		/// <summary>
		/// Mono shows the menu of a maximized document window merged from copies of the items,
		/// made once: the copy of 最近打开 takes the current list when 文件 opens.
		/// </summary>
		private void _mnuFile_Popup(object sender, EventArgs e)
		{
			// Looks up the item at the position of _mnuFileRecents in whichever File menu is
			// opening; if that is the original item its list is already current, otherwise its
			// children are replaced by clones of the current entries.
			MenuItem recents = ((MenuItem)sender).MenuItems[_mnuFileRecents.Index];
			if(recents == _mnuFileRecents)
				return;
			recents.MenuItems.Clear();
			foreach(MenuItem menuItem in _mnuFileRecents.MenuItems)
				recents.MenuItems.Add(menuItem.CloneMenu());
		}

		/// <summary>
		/// The action is re-enabled unconditionally afterwards; callers follow with QueryUIStatus,
		/// which resets it from _activeWindow.
		/// </summary>
		private void RefreshView()
		{
			_actRefresh.Enabled = false;
			RefreshViewImp(null);
			_actRefresh.Enabled = true;
		}

		/// <summary>
		/// Renders the active document through the XSLT stylesheet embedded in this assembly under
		/// the resource name the child reports, writing rssfeed.xml and rssfeed.html in the current
		/// working directory, and shows the XML file in the preview browser; with no active
		/// document or no document object it shows a blank page.
		/// </summary>
		private void RefreshViewImp(object state)
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				if(_activeWindow!=null && _activeWindow.Object!=null)
				{
					string	path = Path.GetFullPath("rssfeed.xml");
					string	htmlpath = Path.GetFullPath("rssfeed.html");
					using(Stream sheet = this.GetType().Assembly.GetManifestResourceStream(this._activeWindow.XsltStyleSheet))
					{
						_activeWindow.Object.Transform(new XmlTextReader(sheet), path, htmlpath);
					}
					NavigateXml(path);
				}
				else 
				{
					NavigateXml("about:blank");
				}
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		// 导航XML
		private void NavigateXml(string url)
		{
			// The same boxed placeholder is passed for all four optional by-ref arguments of the
			// browser's Navigate call.
			object flags=new object();
			_axWebBrowserXml.Navigate(url, ref flags, ref flags, ref flags, ref flags);

		}

		protected override void OnLoad(EventArgs e)
		{
			// Keep the base class informed.
			base.OnLoad(e);

			// Set the title for the application.
			this.Text = "网络南瓜";

			// Restore the application settings from the previous application session.
			ExchangeSettings(false);

			// Must follow ExchangeSettings, which is what creates _settings, either loaded or as
			// defaults.
			UpdateRecentFileList(null);

			// 事件订阅
			foreach(rsseditor.Actions.Action action in _actionList.Actions)
				action.Execute += new EventHandler(OnActionExecuted);

			MenuItem mi;
			// Builds the New submenu and the New toolbar dropdown from the WindowKind names;
			// OnNewDocument parses the clicked item's text back into the enum, so the item text
			// must stay equal to a member name. The first entry becomes the dropdown's default
			// item.
			foreach(string item in Enum.GetNames(typeof(WindowKind)))
			{
				mi = new MenuItem(item, new EventHandler(OnNewDocument));
				_mnuFileNew.MenuItems.Add(mi);
				_cmNewFile.MenuItems.Add(mi.CloneMenu());

			}
			_cmNewFile.MenuItems[0].DefaultItem = true;

			_cmOpenFile.MenuItems.Add(this._mnuFileOpen.CloneMenu());
			_cmOpenFile.MenuItems.Add(this._mnuFileOpenRemote.CloneMenu());

			QueryUIStatus();
		}

		private void OnNewDocument(object sender, EventArgs e)
		{
			MenuItem mi = (MenuItem)sender;

			// Parsing ignores case, so an item text of "rss" would still map to WindowKind.Rss.
			NewDocument( (WindowKind)Enum.Parse(typeof(WindowKind), mi.Text, true));
		}

		protected override void OnClosed(EventArgs e)
		{
			// Store our application settings.
			ExchangeSettings(true);

			// Keep the base class informed.
			base.OnClosed(e);
		}

		// 动作执行
		private void OnActionExecuted(object sender, EventArgs e)
		{
			// Dispatches on which action raised Execute. New without a chosen kind uses the first
			// value Enum.GetValues returns for WindowKind.
			if(sender.Equals(_actNew))
				NewDocument((WindowKind)Enum.GetValues(typeof(WindowKind)).GetValue(0));
			else
			if(sender.Equals(_actOpenLocal))
				OpenChannelLocal(null);
			else
			if(sender.Equals(_actSaveLocal))
				SaveChannelLocal(_activeWindow);
			else
			if(sender.Equals(_actOpenRemote))
				OpenChannelNet();
			else
			if(sender.Equals(_actAbout))
				ShowAboutDialog();
			else
			if(sender.Equals(_actRefresh))
				RefreshView();
			else
			if(sender.Equals(_actExit))
				Close();
			else
			if(sender.Equals(_actClose))
				CloseChannel();
			
			// Runs after every action because each one can change the active window or its dirty
			// state.
			QueryUIStatus();
		}

		private void _actClose_Update(object sender, System.EventArgs e)
		{
			_activeWindow.Dirty = false;
			QueryUIStatus();
		}

		private void OnRecentMenuItemClick(object sender, EventArgs e)
		{
			// E.g. the label "3 C:\feeds\a.opml" yields C:\feeds\a.opml. Opening from here does
			// not reorder the recent list.
			string	filename = ((MenuItem)sender).Text;
			OpenDocument(filename.Substring(2, filename.Length-2));

			QueryUIStatus();
		}

		/// <summary>
		/// Mono raises no MdiChildActivate when a document is picked from 窗口's list or clicked, nor
		/// when the active one closes. A document brought to the front takes the focus and hands it on
		/// to its controls: its LostFocus, and its Closed, stand in for it.
		/// </summary>
		private void OnChildActivated(object sender, EventArgs e)
		{
			OnMdiChildActivate(e);
		}

		protected override void OnMdiChildActivate(EventArgs e)
		{
			// Activation is treated as new only when ActiveMdiChild differs from the tracked
			// window. The handler is moved from the previous child to the new one so only the
			// active child's changes reach QueryUIStatus; when ActiveMdiChild is null,
			// _activeWindow becomes null and the preview goes blank.
			bool isNewTopWindow = _activeWindow!=this.ActiveMdiChild;
			if(!isNewTopWindow)		// Mono raises it, and the events above, more than once for
				return;				// one activation: the view is refreshed once.
			if(isNewTopWindow && _activeWindow!=null)
				_activeWindow.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);

			// Keep the base class informed.
			base.OnMdiChildActivate(e);

			_activeWindow = this.ActiveMdiChild as IChildWindow;

			// 再次初始化
			if(isNewTopWindow && _activeWindow!=null)
				_activeWindow.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);

			// Refresh the view.
			RefreshView();

			// Query the UI status.
			QueryUIStatus();
		}

		/// <summary>
		/// Re-evaluates the actions whenever the active child reports a property change, so a
		/// change to its Dirty state can enable or disable Save.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			QueryUIStatus();
		}

		private void _mnuWindowCascade_Click(object sender, System.EventArgs e)
		{
			this.LayoutMdi(MdiLayout.Cascade);
		}

		private void _mnuWindowHorzAlign_Click(object sender, System.EventArgs e)
		{
			this.LayoutMdi(MdiLayout.TileHorizontal);
		}

		private void _mnuWindowVertAlign_Click(object sender, System.EventArgs e)
		{
			this.LayoutMdi(MdiLayout.TileVertical);
		}

		private void _axWebBrowserHtml_BeforeNavigate2(object sender, AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2Event e)
		{
			string  url = e.uRL.ToString();
			if(url=="about:blank")
				return;

			if(!Path.IsPathRooted(url))
			{
				e.cancel = true;
				OpenHyperlink(e.uRL.ToString());
			}
		}

		/// <summary>
		/// OnChildClosing
		///		窗口关闭事件处理
		///		
		///		窗口脏
		///			提示并保存
		/// </summary>
		private void OnChildClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{	
			// Only windows with unsaved changes prompt. Yes saves and cancels the close when Dirty
			// is still set, which is the case after the save dialog is cancelled; Cancel always
			// keeps the window; No lets it close and drops the changes.
			IChildWindow window = (IChildWindow)sender;
			if(!window.Dirty)
				return;

			DialogResult result = MessageBox.Show(@"要保存你的更改吗？", "保存", MessageBoxButtons.YesNoCancel);
			switch(result)
			{
				case DialogResult.Yes:
					SaveChannelLocal(window);
					e.Cancel = window.Dirty;
					break;

				case DialogResult.Cancel:
					e.Cancel = true;
					break;

				case DialogResult.No:
					break;
			}
		}

		public MdiParent()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// The single-threaded apartment set on Main is required for the hosted ActiveX browser
			// control.
			Application.Run(new MdiParent());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MdiParent));
			this._tbNew = new System.Windows.Forms.ToolBarButton();
			this._cmNewFile = new System.Windows.Forms.ContextMenu();
			this._tbLoad = new System.Windows.Forms.ToolBarButton();
			this._cmOpenFile = new System.Windows.Forms.ContextMenu();
			this._tbSave = new System.Windows.Forms.ToolBarButton();
			this._tbRefresh = new System.Windows.Forms.ToolBarButton();
			this._tbAbout = new System.Windows.Forms.ToolBarButton();
			this._mnuFileNew = new System.Windows.Forms.MenuItem();
			this._mnuFileOpen = new System.Windows.Forms.MenuItem();
			this._mnuFileSave = new System.Windows.Forms.MenuItem();
			this._mnuFileExit = new System.Windows.Forms.MenuItem();
			this._mnuFileOpenRemote = new System.Windows.Forms.MenuItem();
			this._mnuFileClose = new System.Windows.Forms.MenuItem();
			this._mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this._mnuViewRefresh = new System.Windows.Forms.MenuItem();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this._mainMenu = new System.Windows.Forms.MainMenu();
			this._mnuFile = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this._mnuFileRecents = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this._mnuView = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this._mnuWindow = new System.Windows.Forms.MenuItem();
			this._mnuWindowCascade = new System.Windows.Forms.MenuItem();
			this._mnuWindowHorzAlign = new System.Windows.Forms.MenuItem();
			this._mnuWindowVertAlign = new System.Windows.Forms.MenuItem();
			this._mnuHelp = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.splitter1 = new rsscreator.form.CollapsibleSplitter();
			this._axWebBrowserXml = new AxSHDocVw.AxWebBrowser();
			this._actionList = new rsseditor.Actions.ActionList(this.components);
			this._actNew = new rsseditor.Actions.Action(this.components);
			this._actSaveLocal = new rsseditor.Actions.Action(this.components);
			this._actRefresh = new rsseditor.Actions.Action(this.components);
			this._actAbout = new rsseditor.Actions.Action(this.components);
			this._actOpenLocal = new rsseditor.Actions.Action(this.components);
			this._actExit = new rsseditor.Actions.Action(this.components);
			this._actOpenRemote = new rsseditor.Actions.Action(this.components);
			this._actClose = new rsseditor.Actions.Action(this.components);
			((System.ComponentModel.ISupportInitialize)(this._axWebBrowserXml)).BeginInit();
			this.SuspendLayout();
			// 
			// _tbNew
			// 
			this._actionList.SetAction(this._tbNew, this._actNew);
			this._tbNew.DropDownMenu = this._cmNewFile;
			this._tbNew.ImageIndex = 0;
			this._tbNew.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this._tbNew.ToolTipText = "新建";
			// 
			// _tbLoad
			// 
			this._actionList.SetAction(this._tbLoad, this._actOpenLocal);
			this._tbLoad.DropDownMenu = this._cmOpenFile;
			this._tbLoad.ImageIndex = 2;
			this._tbLoad.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this._tbLoad.ToolTipText = "从本地打开 (CtrlO)";
			// 
			// _tbSave
			// 
			this._actionList.SetAction(this._tbSave, this._actSaveLocal);
			this._tbSave.ImageIndex = 3;
			this._tbSave.ToolTipText = "保存";
			// 
			// _tbRefresh
			// 
			this._actionList.SetAction(this._tbRefresh, this._actRefresh);
			this._tbRefresh.ImageIndex = 5;
			this._tbRefresh.ToolTipText = "刷新";
			// 
			// _tbAbout
			// 
			this._actionList.SetAction(this._tbAbout, this._actAbout);
			this._tbAbout.ImageIndex = 4;
			this._tbAbout.ToolTipText = "关于";
			// 
			// _mnuFileNew
			// 
			this._mnuFileNew.Index = 0;
			this._mnuFileNew.Text = "新建";
			// 
			// _mnuFileOpen
			// 
			this._actionList.SetAction(this._mnuFileOpen, this._actOpenLocal);
			this._mnuFileOpen.Index = 0;
			this._mnuFileOpen.Text = "打开";
			// 
			// _mnuFileSave
			// 
			this._actionList.SetAction(this._mnuFileSave, this._actSaveLocal);
			this._mnuFileSave.Index = 4;
			this._mnuFileSave.Text = "保存";
			// 
			// _mnuFileExit
			// 
			this._actionList.SetAction(this._mnuFileExit, this._actExit);
			this._mnuFileExit.Index = 8;
			this._mnuFileExit.Text = "退出";
			// 
			// _mnuFileOpenRemote
			// 
			this._actionList.SetAction(this._mnuFileOpenRemote, this._actOpenRemote);
			this._mnuFileOpenRemote.Index = 1;
			this._mnuFileOpenRemote.Text = "从WEB打开";
			// 
			// _mnuFileClose
			// 
			this._actionList.SetAction(this._mnuFileClose, this._actClose);
			this._mnuFileClose.Index = 2;
			this._mnuFileClose.Text = "关闭";
			// 
			// _mnuHelpAbout
			// 
			this._actionList.SetAction(this._mnuHelpAbout, this._actAbout);
			this._mnuHelpAbout.Index = 1;
			this._mnuHelpAbout.Text = "关于";
			// 
			// _mnuViewRefresh
			// 
			this._actionList.SetAction(this._mnuViewRefresh, this._actRefresh);
			this._mnuViewRefresh.Index = 1;
			this._mnuViewRefresh.MergeOrder = 10;
			this._mnuViewRefresh.Text = "刷新";
			// 
			// toolBar1
			// 
			this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this._tbNew,
																						this._tbLoad,
																						this._tbSave,
																						this._tbRefresh,
																						this._tbAbout});
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this._imageList;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(504, 28);
			this.toolBar1.TabIndex = 1;
			// 
			// _imageList
			// 
			this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._imageList.ImageSize = new System.Drawing.Size(16, 16);
			this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
			this._imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _mainMenu
			// 
			this._mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this._mnuFile,
																					  this._mnuView,
																					  this._mnuWindow,
																					  this._mnuHelp});
			// 
			// _mnuFile
			// 
			this._mnuFile.Index = 0;
			this._mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this._mnuFileNew,
																					 this.menuItem5,
																					 this._mnuFileClose,
																					 this.menuItem8,
																					 this._mnuFileSave,
																					 this.menuItem3,
																					 this._mnuFileRecents,
																					 this.menuItem11,
																					 this._mnuFileExit});
			this._mnuFile.Text = "文件";
			this._mnuFile.Popup += new System.EventHandler(this._mnuFile_Popup);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this._mnuFileOpen,
																					  this._mnuFileOpenRemote});
			this.menuItem5.Text = "打开";
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 3;
			this.menuItem8.Text = "-";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 5;
			this.menuItem3.Text = "-";
			// 
			// _mnuFileRecents
			// 
			this._mnuFileRecents.Index = 6;
			this._mnuFileRecents.Text = "最近打开";
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 7;
			this.menuItem11.Text = "-";
			// 
			// _mnuView
			// 
			this._mnuView.Index = 1;
			this._mnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItem1,
																					 this._mnuViewRefresh});
			this._mnuView.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this._mnuView.Text = "视图";
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MergeOrder = 9;
			this.menuItem1.Text = "-";
			// 
			// _mnuWindow
			// 
			this._mnuWindow.Index = 2;
			this._mnuWindow.MdiList = true;
			this._mnuWindow.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this._mnuWindowCascade,
																					  this._mnuWindowHorzAlign,
																					  this._mnuWindowVertAlign});
			this._mnuWindow.Text = "窗口";
			// 
			// _mnuWindowCascade
			// 
			this._mnuWindowCascade.Index = 0;
			this._mnuWindowCascade.Text = "重叠";
			this._mnuWindowCascade.Click += new System.EventHandler(this._mnuWindowCascade_Click);
			// 
			// _mnuWindowHorzAlign
			// 
			this._mnuWindowHorzAlign.Index = 1;
			this._mnuWindowHorzAlign.Text = "垂直";
			this._mnuWindowHorzAlign.Click += new System.EventHandler(this._mnuWindowHorzAlign_Click);
			// 
			// _mnuWindowVertAlign
			// 
			this._mnuWindowVertAlign.Index = 2;
			this._mnuWindowVertAlign.Text = "平铺";
			this._mnuWindowVertAlign.Click += new System.EventHandler(this._mnuWindowVertAlign_Click);
			// 
			// _mnuHelp
			// 
			this._mnuHelp.Index = 3;
			this._mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItem2,
																					 this._mnuHelpAbout});
			this._mnuHelp.Text = "帮助";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "-";
			// 
			// splitter1
			// 
			this.splitter1.AnimationDelay = 0;
			this.splitter1.AnimationStep = 100;
			this.splitter1.BorderStyle3D = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.splitter1.ControlToHide = this._axWebBrowserXml;
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.ExpandParentForm = false;
			this.splitter1.Location = new System.Drawing.Point(0, 155);
			this.splitter1.Name = "splitter1";
			this.splitter1.TabIndex = 16;
			this.splitter1.TabStop = false;
			this.splitter1.UseAnimations = true;
			this.splitter1.VisualStyle = rsscreator.form.VisualStyles.Office2003;
			// 
			// _axWebBrowserXml
			// 
			this._axWebBrowserXml.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._axWebBrowserXml.Enabled = true;
			this._axWebBrowserXml.Location = new System.Drawing.Point(0, 163);
			this._axWebBrowserXml.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_axWebBrowserXml.OcxState")));
			this._axWebBrowserXml.Size = new System.Drawing.Size(504, 150);
			this._axWebBrowserXml.TabIndex = 17;
			// 
			// _actionList
			// 
			this._actionList.Actions.AddRange(new rsseditor.Actions.Action[] {
																				 this._actNew,
																				 this._actOpenLocal,
																				 this._actOpenRemote,
																				 this._actSaveLocal,
																				 this._actExit,
																				 this._actRefresh,
																				 this._actAbout,
																				 this._actClose});
			this._actionList.Count = 8;
			this._actionList.ImageList = this._imageList;
			this._actionList.ShowTextOnToolBar = false;
			this._actionList.Tag = null;
			// 
			// _actNew
			// 
			this._actNew.Checked = false;
			this._actNew.Enabled = true;
			this._actNew.Hint = "新建";
			this._actNew.ImageIndex = 0;
			this._actNew.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actNew.Tag = null;
			this._actNew.Text = "新建";
			this._actNew.Visible = true;
			// 
			// _actSaveLocal
			// 
			this._actSaveLocal.Checked = false;
			this._actSaveLocal.Enabled = true;
			this._actSaveLocal.Hint = "保存";
			this._actSaveLocal.ImageIndex = 3;
			this._actSaveLocal.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actSaveLocal.Tag = null;
			this._actSaveLocal.Text = "保存";
			this._actSaveLocal.Visible = true;
			// 
			// _actRefresh
			// 
			this._actRefresh.Checked = false;
			this._actRefresh.Enabled = true;
			this._actRefresh.Hint = "刷新";
			this._actRefresh.ImageIndex = 5;
			this._actRefresh.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actRefresh.Tag = null;
			this._actRefresh.Text = "刷新";
			this._actRefresh.Visible = true;
			// 
			// _actAbout
			// 
			this._actAbout.Checked = false;
			this._actAbout.Enabled = true;
			this._actAbout.Hint = "关于";
			this._actAbout.ImageIndex = 4;
			this._actAbout.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actAbout.Tag = null;
			this._actAbout.Text = "关于";
			this._actAbout.Visible = true;
			// 
			// _actOpenLocal
			// 
			this._actOpenLocal.Checked = false;
			this._actOpenLocal.Enabled = true;
			this._actOpenLocal.Hint = "从本地打开";
			this._actOpenLocal.ImageIndex = 2;
			this._actOpenLocal.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this._actOpenLocal.Tag = null;
			this._actOpenLocal.Text = "打开";
			this._actOpenLocal.Visible = true;
			// 
			// _actExit
			// 
			this._actExit.Checked = false;
			this._actExit.Enabled = true;
			this._actExit.Hint = "退出";
			this._actExit.ImageIndex = 9;
			this._actExit.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actExit.Tag = null;
			this._actExit.Text = "退出";
			this._actExit.Visible = true;
			// 
			// _actOpenRemote
			// 
			this._actOpenRemote.Checked = false;
			this._actOpenRemote.Enabled = true;
			this._actOpenRemote.Hint = "从WEB打开";
			this._actOpenRemote.ImageIndex = 2;
			this._actOpenRemote.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actOpenRemote.Tag = null;
			this._actOpenRemote.Text = "从WEB打开";
			this._actOpenRemote.Visible = true;
			// 
			// _actClose
			// 
			this._actClose.Checked = false;
			this._actClose.Enabled = true;
			this._actClose.Hint = "关闭";
			this._actClose.Shortcut = System.Windows.Forms.Shortcut.None;
			this._actClose.Tag = null;
			this._actClose.Text = "关闭";
			this._actClose.Visible = true;
			// 
			// MdiParent
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(504, 313);
			this.Controls.Add(this.toolBar1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this._axWebBrowserXml);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Menu = this._mainMenu;
			this.Name = "MdiParent";
			this.Text = "网络南瓜";
			((System.ComponentModel.ISupportInitialize)(this._axWebBrowserXml)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region TreeNodeOpml
		public class TreeNodeOpml : TreeNode
		{
			public TreeNodeOpml() : 
				base() 
			{ 
			}
			
			public TreeNodeOpml(string text) : 
				base(text) 
			{ 
			}

			public TreeNodeOpml(string text, int imageIndex, int selectedImageIndex) : 
				base(text, imageIndex, selectedImageIndex) 
			{ 
			}
		
			public virtual void AddDummyNode()
			{
				this.Nodes.Add(new TreeNodeOpml("@@Dummy@@"));
			}

			public virtual void RemoveDummyNode()
			{
				if(this.Nodes.Count==1 && this.Nodes[0].Text=="@@Dummy@@")
					this.Nodes[0].Remove();
			}

			public virtual OpmlOutline Outline
			{
				get
				{
					return _outline;
				}
				set
				{
					_outline = value;
				}
			}

			private OpmlOutline		_outline;
		}
		#endregion

		#region SettingsBinder
		private sealed class SettingsBinder : SerializationBinder
		{
			/// <summary>
			/// The eight types the settings stream may contain; matching is by full name, e.g.
			/// rsseditor.windows.MdiParent+FormSettings+NetworkCredentialInfo for the nested class.
			/// </summary>
			private static readonly Type[] _allowedTypes = new Type[]
			{
				typeof(FormSettings),
				typeof(FormSettings.NetworkCredentialInfo),
				typeof(System.Drawing.Rectangle),
				typeof(System.Collections.Specialized.StringCollection),
				typeof(ArrayList),
				typeof(Uri),
				typeof(string),
				typeof(object[])
			};

			/// <summary>
			/// The assembly name is ignored and only the full type name is compared; a name not in
			/// the list throws SerializationException, which ExchangeSettings catches.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				foreach(Type type in _allowedTypes)
				{
					if(type.FullName == typeName)
						return type;
				}
				throw new SerializationException(typeName);
			}
		}
		#endregion

		#region FormSettings
		/// <summary>
		/// The persisted state: bounds, recent-file paths and proxy settings, serialized as a whole
		/// by ExchangeSettings.
		/// </summary>
		[Serializable]
		public class FormSettings
		{
			#region NetworkCredentialInfo
			[Serializable]
				public class NetworkCredentialInfo
			{
				/// <summary>
				/// Each get builds a new NetworkCredential from the stored user, password and
				/// domain; setting null is ignored and keeps the current values.
				/// </summary>
				public NetworkCredential NetworkCredential
				{
					get
					{
						return new NetworkCredential(this._user, this._password, this._domain);
					}
					set
					{
						if(value==null)
							return;
						this._user = value.UserName;
						this._password = value.Password;
						this._domain = value.Domain;
					}
				}

				public string Username
				{
					get
					{
						return _user;
					}
					set
					{
						_user = value;
					}
				}
				
				public string Password
				{
					get
					{
						return _password;
					}
					set
					{
						_password = value;
					}
				}

				public string Domain
				{
					get
					{
						return _domain;
					}
					set
					{
						_domain = value;
					}
				}

				public Uri	Uri
				{
					get
					{
						return _uri;
					}
					set
					{
						_uri = value;
					}
				}

				private string		_user;
				private string		_password;
				private string		_domain;
				private Uri			_uri;
			}
			#endregion

			/// <summary>
			/// Defaults used when no settings file can be read: an empty recent list and the
			/// address of the system default proxy, without credentials.
			/// </summary>
			public FormSettings()
			{
				_recentFileList = new System.Collections.Specialized.StringCollection();
				ProxySettings = new NetworkCredentialInfo();
				ProxySettings.Uri = WebProxy.GetDefaultProxy().Address;
			}

			public NetworkCredentialInfo ProxySettings
			{
				get
				{
					return _proxySettings;
				}
				set
				{
					_proxySettings = value;
				}
			}

			/// <summary>
			/// The DesktopBounds property sets and gets the RECTANGLE 
			/// of the form when it's neither minimized nor maximized.
			/// </summary>
			public System.Drawing.Rectangle DesktopBounds
			{
				get
				{
					return _desktopBounds;
				}
			
				set
				{
					_desktopBounds = value;
				}
			}

			/// <summary>
			/// The RecentFileList property sets and gets the
			/// list of most recently used files.
			/// </summary>
			public System.Collections.Specialized.StringCollection RecentFileList
			{
				get
				{
					return _recentFileList;
				}
			
				set
				{
					_recentFileList = value;
				}
			}

			private	System.Drawing.Rectangle				_desktopBounds;
			private	System.Collections.Specialized.StringCollection _recentFileList;
			private NetworkCredentialInfo					_proxySettings;
		}
		#endregion
	}
}
