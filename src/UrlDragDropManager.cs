/*
 * Turns URL drops on a Windows Forms control into Uri events: the constructor enables dropping and
 * hooks both drag events, entering shows a link cursor only for URL data, and dropping raises
 * UrlDragDrop with the first line of the dropped text.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace rsseditor.windows
{
	public class UrlDragDropManager {
		public class UrlDragDropEventArgs : EventArgs {
			private Uri	_uri;
			public UrlDragDropEventArgs(Uri uri) 
			{ 
				_uri = uri; 
			}
			public Uri Uri { get { return _uri; } }
		}
		public delegate void UrlDragDropDelegate(object sender, UrlDragDropEventArgs e);
		public UrlDragDropDelegate	UrlDragDrop;

		public UrlDragDropManager(Control control) {
			Debug.Assert(control != null);
			control.AllowDrop = true;
			control.DragEnter +=new DragEventHandler(OnDragEnter);
			control.DragDrop += new DragEventHandler(OnDragDrop);
		}

		private void OnDragEnter(object sender, DragEventArgs e) {
			if (e.Data.GetData("UniformResourceLocator", true) != null)
				e.Effect = DragDropEffects.Link;
			else
				e.Effect = DragDropEffects.None;
		}

		private void OnDragDrop(object sender, DragEventArgs e) {
			try {
				string s = e.Data.GetData(typeof(string)) as string;
				// on one or more URLs- take the first one and convert it to a URI
				string [] ss = s.Split("\n".ToCharArray() );
				if (ss.Length>1) s = ss[0];
				if (UrlDragDrop != null) UrlDragDrop(this, new UrlDragDropEventArgs(new Uri(s)));
			} catch (Exception ex) {
				// Missing text or an unparsable URI lands here; it is only traced, and no event
				// fires.
				Trace.WriteLine(ex.Message);
			}
		}
	}
}
