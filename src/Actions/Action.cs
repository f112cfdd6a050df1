/*
 * Holds one command's state and pushes it to every menu item and toolbar button registered through
 * AddTarget. Each setter except Tag stores the value and calls UpdateTargets, which copies the
 * state onto each target and asks the owning ActionList to hook the target's parent. A click
 * routed through PerformExecute raises Execute.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace rsseditor.Actions
{
	/// <summary>
	/// A command of the main window. Its properties reach every menu item and toolbar button
	/// bound to it by ActionList.SetAction, and a click on one of them raises Execute.
	/// </summary>
	public class Action : Component
	{
		#region Member Variables
		/// <summary>
		/// The list from the latest AddTarget; UpdateTargets reads it only when a target exists, so
		/// it is set whenever it is used.
		/// </summary>
		private ActionList _actionList;
		private ArrayList _targets = new ArrayList();
		private bool _checked = false;
		private bool _enabled = true;
		private string _hint = string.Empty;
		/// <summary>
		/// -1 leaves a toolbar button without an image.
		/// </summary>
		private int _imageIndex = -1;
		private Shortcut _shortcut = Shortcut.None;
		private object _tag;
		private string _text = string.Empty;
		private bool _visible = true;
		#endregion

		public event EventHandler Execute;

		public Action(IContainer container)
		{
			container.Add(this);
		}

		#region Properties
		public bool Checked
		{
			get { return _checked; }
			set
			{
				_checked = value;
				UpdateTargets();
			}
		}

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				UpdateTargets();
			}
		}

		public string Hint
		{
			get { return _hint; }
			set
			{
				_hint = value;
				UpdateTargets();
			}
		}

		public int ImageIndex
		{
			get { return _imageIndex; }
			set
			{
				_imageIndex = value;
				UpdateTargets();
			}
		}

		public Shortcut Shortcut
		{
			get { return _shortcut; }
			set
			{
				_shortcut = value;
				UpdateTargets();
			}
		}

		public object Tag
		{
			get { return _tag; }
			// Only stores the value; no target is touched.
			set { _tag = value; }
		}

		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				UpdateTargets();
			}
		}

		public bool Visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				UpdateTargets();
			}
		}
		#endregion

		#region Internal implementation
		/// <summary>
		/// No state is pushed here, so a new target shows the action's values only after the next
		/// property set.
		/// </summary>
		internal void AddTarget(ActionList actionList, Component target)
		{
			_actionList = actionList;
			_targets.Add(target);
		}

		/// <summary>
		/// The clicked control and its arguments are dropped; handlers always get this action and
		/// EventArgs.Empty.
		/// </summary>
		internal void PerformExecute(object sender, EventArgs e)
		{
			if(Execute != null)
				Execute(this, EventArgs.Empty);
		}

		/// <summary>
		/// ActionList also uses this on the menu copies it refreshes at popup; hint and image never
		/// reach menu items.
		/// </summary>
		internal void UpdateMenuItem(MenuItem menuItem)
		{
			menuItem.Text = _text;
			menuItem.Enabled = _enabled;
			menuItem.Visible = _visible;
			menuItem.Checked = _checked;
			menuItem.Shortcut = _shortcut;
		}

		private void UpdateTargets()
		{
			foreach(Component target in _targets)
			{
				MenuItem menuItem = target as MenuItem;
				if(menuItem != null)
				{
					UpdateMenuItem(menuItem);
					// Hooked on every update, since the item may join a menu after it was bound;
					// HookMenu ignores null and repeats.
					_actionList.HookMenu(menuItem.Parent as MenuItem);
				}

				ToolBarButton button = target as ToolBarButton;
				if(button != null)
				{
					button.Enabled = _enabled;
					button.Visible = _visible;
					button.Pushed = _checked;
					button.ToolTipText = _hint;
					button.ImageIndex = _imageIndex;
					// Otherwise the button's text is left as it was.
					if(_actionList.ShowTextOnToolBar)
						button.Text = _text;
					_actionList.HookToolBar(button.Parent);
				}
			}
		}
		#endregion
	}
}
