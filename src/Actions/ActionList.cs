using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace rsseditor.Actions
{
	/// <summary>
	/// Binds menu items and toolbar buttons to the actions that run them.
	/// </summary>
	public class ActionList : Component
	{
		#region Member Variables
		private ArrayList _actions = new ArrayList();
		private Hashtable _buttonActions = new Hashtable();
		private Hashtable _menuItemActions = new Hashtable();
		private ArrayList _toolBars = new ArrayList();
		private ArrayList _menus = new ArrayList();
		private int _count;
		private ImageList _imageList;
		private bool _showTextOnToolBar;
		private object _tag;
		#endregion

		public ActionList(IContainer container)
		{
			container.Add(this);
		}

		#region Properties
		public ArrayList Actions
		{
			get { return _actions; }
		}

		public int Count
		{
			get { return _count; }
			set { _count = value; }
		}

		public ImageList ImageList
		{
			get { return _imageList; }
			set { _imageList = value; }
		}

		public bool ShowTextOnToolBar
		{
			get { return _showTextOnToolBar; }
			set { _showTextOnToolBar = value; }
		}

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}
		#endregion

		/// <summary>
		/// Binds a MenuItem or a ToolBarButton to the action: a click on it runs the action, and
		/// the action's properties reach it whenever they are set.
		/// </summary>
		public void SetAction(Component component, Action action)
		{
			action.AddTarget(this, component);

			MenuItem menuItem = component as MenuItem;
			if(menuItem != null)
			{
				_menuItemActions[menuItem] = action;
				menuItem.Click += new EventHandler(action.PerformExecute);
			}

			ToolBarButton button = component as ToolBarButton;
			if(button != null)
			{
				_buttonActions[button] = action;
				HookToolBar(button.Parent);
			}
		}

		/// <summary>
		/// A ToolBarButton has no click of its own: its ToolBar's ButtonClick is hooked once the
		/// button belongs to one.
		/// </summary>
		internal void HookToolBar(ToolBar toolBar)
		{
			if(toolBar == null || _toolBars.Contains(toolBar))
				return;
			_toolBars.Add(toolBar);
			toolBar.ButtonClick += new ToolBarButtonClickEventHandler(OnButtonClick);
		}

		/// <summary>
		/// Mono shows the main menu of an MDI parent with a maximized child merged from copies of
		/// its items, made once; the copies are brought up to date when their menu opens.
		/// </summary>
		internal void HookMenu(MenuItem menu)
		{
			if(menu == null || _menus.Contains(menu))
				return;
			_menus.Add(menu);
			menu.Popup += new EventHandler(OnMenuPopup);
		}

		private void OnMenuPopup(object sender, EventArgs e)
		{
			MenuItem menu = (MenuItem)sender;
			foreach(MenuItem item in menu.MenuItems)
			{
				foreach(DictionaryEntry entry in _menuItemActions)
				{
					MenuItem bound = (MenuItem)entry.Key;
					MenuItem boundMenu = bound.Parent as MenuItem;
					if(bound != item && bound.Text == item.Text && boundMenu != null && boundMenu.Text == menu.Text)
						((Action)entry.Value).UpdateMenuItem(item);
				}
			}
		}

		private void OnButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Mono's ToolBar clicks the button under its keyboard cursor even when it is disabled.
			Action action = _buttonActions[e.Button] as Action;
			if(action != null && action.Enabled)
				action.PerformExecute(e.Button, e);
		}
	}
}
