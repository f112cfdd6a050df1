/*
 * Holds an OPML document as a head title and a tree of outlines, read from a URI and written out
 * through the base class's Save. Changes in the head and in the outline collection, including
 * those passed up from nested outlines, go through OnPartChanged and are raised again with the
 * document as sender and the original property name.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace rsscreator.Xml
{
	/// <summary>
	/// An OPML outline document: a head with its title and the outlines of the body.
	/// PropertyChanged is raised when the head's title, the outlines or a property of an
	/// outline changes.
	/// </summary>
	public class OpmlDocument : PersistentDocument
	{
		#region Member Variables
		private OpmlHead _head = new OpmlHead();
		private OpmlOutlineCollection _outlines;
		#endregion

		public event PropertyChangedEventHandler PropertyChanged;

		#region Construction
		public OpmlDocument()
		{
			_head.PropertyChanged += new PropertyChangedEventHandler(OnPartChanged);
			Outlines = new OpmlOutlineCollection();
		}

		/// <summary>
		/// Reads the document from a file: or http(s) URI.
		/// </summary>
		public OpmlDocument(Uri uri) : this()
		{
			XmlDocument document = Load(uri, null);
			XmlNode body = document.SelectSingleNode("/opml/body");
			// Only the body is required; a document without a head title still loads, with Title
			// left null.
			if(body == null)
				throw new XmlException(uri.AbsoluteUri + " 不是 OPML 文档。");

			XmlNode title = document.SelectSingleNode("/opml/head/title");
			if(title != null)
				_head.Title = title.InnerText;
			// Filling raises change events through OnPartChanged, but no handler can be attached
			// yet during construction.
			ReadOutlines(body, _outlines);
		}
		#endregion

		#region Properties
		public OpmlHead Head
		{
			get { return _head; }
		}

		public OpmlOutlineCollection Outlines
		{
			get { return _outlines; }
			set
			{
				// The old collection is unhooked first so its later changes no longer reach the
				// document.
				if(_outlines != null)
					_outlines.PropertyChanged -= new PropertyChangedEventHandler(OnPartChanged);
				_outlines = value;
				_outlines.PropertyChanged += new PropertyChangedEventHandler(OnPartChanged);
				// Raised with the document as sender, like forwarded changes.
				OnPartChanged(this, new PropertyChangedEventArgs("Outlines"));
			}
		}
		#endregion

		protected override void Write(XmlWriter writer)
		{
			writer.WriteStartElement("opml");
			writer.WriteAttributeString("version", "1.1");
			writer.WriteStartElement("head");
			writer.WriteElementString("title", _head.Title);
			writer.WriteEndElement();
			writer.WriteStartElement("body");
			// The body and opml elements stay open here; Save's WriteEndDocument closes them.
			WriteOutlines(writer, _outlines);
		}

		#region Private implementation
		private void OnPartChanged(object sender, PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, e);
		}

		private static void ReadOutlines(XmlNode parent, OpmlOutlineCollection outlines)
		{
			// Only direct outline children are taken; deeper levels come from the recursion, which
			// keeps the nesting.
			foreach(XmlElement element in parent.SelectNodes("outline"))
			{
				OpmlOutline outline = new OpmlOutline();
				outline.Text = element.GetAttribute("text");
				// A missing xmlUrl stays null, so WriteOutlines leaves it out again; a missing
				// text attribute reads as an empty string.
				if(element.HasAttribute("xmlUrl"))
					outline.XmlUrl = element.GetAttribute("xmlUrl");
				ReadOutlines(element, outline.Outlines);
				// Each outline joins the collection only after its own children are read.
				outlines.Add(outline);
			}
		}

		private static void WriteOutlines(XmlWriter writer, OpmlOutlineCollection outlines)
		{
			foreach(OpmlOutline outline in outlines)
			{
				writer.WriteStartElement("outline");
				writer.WriteAttributeString("text", outline.Text);
				if(outline.XmlUrl != null)
					writer.WriteAttributeString("xmlUrl", outline.XmlUrl);
				WriteOutlines(writer, outline.Outlines);
				writer.WriteEndElement();
			}
		}
		#endregion
	}

	/// <summary>
	/// The head of an OPML document, expanded in the PropertyGrid.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class OpmlHead
	{
		private string _title;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				if(PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Title"));
			}
		}

		/// <summary>
		/// Gives the row text of the collapsed head in the PropertyGrid; null when there is no
		/// title.
		/// </summary>
		public override string ToString()
		{
			return _title;
		}
	}
}
