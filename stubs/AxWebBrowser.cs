// Stand-in for Internet Explorer's ActiveX WebBrowser control (AxSHDocVw.AxWebBrowser), a renderer
// that cannot run here. It holds only what the program uses: Navigate shows the text of the local
// file it is pointed at in a read-only box, and nothing for about:blank.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : Control, ISupportInitialize
	{
		private TextBox _textBox;
		private AxHost.State _ocxState;

		public AxWebBrowser()
		{
			_textBox = new TextBox();
			_textBox.Multiline = true;
			_textBox.ReadOnly = true;
			_textBox.ScrollBars = ScrollBars.Both;
			_textBox.WordWrap = false;
			_textBox.Dock = DockStyle.Fill;
			Controls.Add(_textBox);
		}

		public AxHost.State OcxState
		{
			get { return _ocxState; }
			set { _ocxState = value; }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
		{
			_textBox.Text = url == "about:blank" ? string.Empty : File.ReadAllText(url);
		}
	}

	public class DWebBrowserEvents2_BeforeNavigate2Event
	{
		public object uRL;
		public bool cancel;
	}
}
