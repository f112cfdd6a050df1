using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using rsseditor.windows;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace rsseditor.Tests
{
	/// <summary>
	/// Starts the main window as Main does, in a working folder of its own, and reaches its
	/// private parts the way its own code does.
	/// </summary>
	public abstract class UiTest : IDisposable
	{
		protected string _folder;
		protected MdiParent _parent;
		private System.Windows.Forms.Timer _timer;
		private DialogResult _answer;
		private string _droppedUrl;
		protected Form _modalSeen;
		protected int _modalCount;

		static UiTest()
		{
			// An exception in an event handler fails the test instead of waiting in a dialog.
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
		}

		protected UiTest()
		{
			_folder = Path.Combine(Path.GetTempPath(), "rsseditor-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(_folder);
			Environment.CurrentDirectory = _folder;
			_parent = Start();
		}

		public void Dispose()
		{
			if(_timer != null)
				_timer.Dispose();
			if(_parent.IsDisposed)
				return;
			foreach(Form child in _parent.MdiChildren)
				((IChildWindow)child).Dirty = false;
			_parent.Dispose();
		}

		protected MdiParent Start()
		{
			MdiParent parent = new MdiParent();
			parent.Show();
			Application.DoEvents();
			return parent;
		}

		#region Reflection
		protected static object Get(object target, string name)
		{
			for(Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if(field != null)
					return field.GetValue(target);
			}
			throw new MissingFieldException(name);
		}

		protected static object Call(object target, string name, params object[] args)
		{
			for(Type type = target.GetType(); type != null; type = type.BaseType)
			{
				foreach(MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if(method.Name == name && method.GetParameters().Length == args.Length)
						return method.Invoke(target, args);
				}
			}
			throw new MissingMethodException(name);
		}

		protected MenuItem Menu(string name)
		{
			return (MenuItem)Get(_parent, name);
		}

		protected IChildWindow Active
		{
			get
			{
				Application.DoEvents();
				return (IChildWindow)_parent.ActiveMdiChild;
			}
		}
		#endregion

		#region Files
		protected string WriteFile(string name, string text)
		{
			string path = Path.Combine(_folder, name);
			File.WriteAllText(path, text);
			return path;
		}

		protected void Open(string path)
		{
			Call(_parent, "OpenChannelLocal", path);
			Application.DoEvents();
		}

		/// <summary>
		/// What the preview pane shows: rssfeed.xml, or nothing with no document.
		/// </summary>
		protected string PaneText()
		{
			return ((Control)Get(_parent, "_axWebBrowserXml")).Controls[0].Text;
		}
		#endregion

		#region Modal dialogs
		/// <summary>
		/// Answers each modal dialog from now on with the result; a URL, when given, is dropped on
		/// it first.
		/// </summary>
		protected void Answer(DialogResult answer, string droppedUrl)
		{
			_answer = answer;
			_droppedUrl = droppedUrl;
			_modalSeen = null;
			_modalCount = 0;
			if(_timer != null)
				_timer.Dispose();
			_timer = new System.Windows.Forms.Timer();
			_timer.Interval = 100;
			_timer.Tick += new EventHandler(OnTimerTick);
			_timer.Start();
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			foreach(Form form in Application.OpenForms)
			{
				if(!form.Modal)
					continue;
				_modalSeen = form;
				_modalCount++;
				if(_droppedUrl != null)
					Drop(form, _droppedUrl);
				form.DialogResult = _answer;
				return;
			}
		}

		protected static void Drop(Control target, string text)
		{
			DataObject data = new DataObject(text);
			Call(target, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));
		}
		#endregion
	}
}
