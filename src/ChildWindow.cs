/*
 * Declares the window kinds and the contract each child editor window exposes: file, persisted
 * object, dirty flag, style sheet and lifecycle calls.
 */
using System;
using rsscreator.Xml;
using System.ComponentModel;

namespace rsseditor {
	public enum WindowKind {
		Rss,
		Opml
	}

	public interface IChildWindow {
		event PropertyChangedEventHandler PropertyChanged;
		string Filename { get; set; }
		IPersistentManager Object { get; }
		void Open(Uri uri);
		bool Dirty { get; set; }
		void Refresh();
		void Show();
		void Close();
		string XsltStyleSheet { get; }
	}
}
