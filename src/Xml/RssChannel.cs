/*
 * Holds an RSS 2.0 channel and its items, loads it from a URI and writes it back for Save. Loading
 * assigns fields directly and happens before anyone can subscribe, so it reaches no handler;
 * afterwards each setter and any add, remove, replace or clear in Items raise PropertyChanged, the
 * latter always named "Items". Item fields pass through ReadElement and WriteElement, which turn a
 * missing element into null and a null field into no element.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Xml;

namespace rsscreator.Xml
{
	/// <summary>
	/// An RSS 2.0 channel: the title, link and description that RSS 2.0 requires, and its items.
	/// Setting a property raises PropertyChanged with that property's name.
	/// </summary>
	public class RssChannel : PersistentDocument
	{
		#region Member Variables
		/// <summary>
		/// Title, link and description stay null when the loaded channel lacks the element.
		/// </summary>
		private string _title;
		private string _link;
		private string _description;
		private RssItemCollection _items;
		#endregion

		public event PropertyChangedEventHandler PropertyChanged;

		#region Construction
		public RssChannel()
		{
			Items = new RssItemCollection();
		}

		/// <summary>
		/// Reads the channel from a file: or http(s) URI, through the proxy when one is given.
		/// </summary>
		public RssChannel(Uri uri, WebProxy webProxy) : this()
		{
			XmlDocument document = Load(uri, webProxy);
			// The version attribute must equal 2.0 exactly; an rss element with any other version
			// is rejected below.
			XmlNode channel = document.SelectSingleNode("/rss[@version='2.0']/channel");
			if(channel == null)
				throw new XmlException(uri.AbsoluteUri + " 不是 RSS 2.0 频道。");

			// Assigned to the fields, bypassing the setters and their events.
			_title = ReadElement(channel, "title");
			_link = ReadElement(channel, "link");
			_description = ReadElement(channel, "description");
			foreach(XmlNode node in channel.SelectNodes("item"))
			{
				RssItem item = new RssItem();
				item.Title = ReadElement(node, "title");
				item.Link = ReadElement(node, "link");
				item.Description = ReadElement(node, "description");
				item.Category = ReadElement(node, "category");
				// A missing pubDate leaves PubDate at DateTime.MinValue; a malformed one makes
				// ParseRfc822 throw, which aborts the whole load.
				string pubDate = ReadElement(node, "pubDate");
				if(pubDate != null)
					item.PubDate = RssItem.ParseRfc822(pubDate);
				_items.Add(item);
			}
		}
		#endregion

		#region Properties
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				OnPropertyChanged("Title");
			}
		}

		public string Link
		{
			get { return _link; }
			set
			{
				_link = value;
				OnPropertyChanged("Link");
			}
		}

		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				OnPropertyChanged("Description");
			}
		}

		public RssItemCollection Items
		{
			get { return _items; }
			set
			{
				// Unhooked first so a replaced collection stops reporting to this channel.
				if(_items != null)
					_items.PropertyChanged -= new PropertyChangedEventHandler(OnItemsChanged);
				_items = value;
				_items.PropertyChanged += new PropertyChangedEventHandler(OnItemsChanged);
				OnPropertyChanged("Items");
			}
		}
		#endregion

		protected override void Write(XmlWriter writer)
		{
			writer.WriteStartElement("rss");
			writer.WriteAttributeString("version", "2.0");
			writer.WriteStartElement("channel");
			// These three are written even when null, unlike the item fields that WriteElement
			// skips.
			writer.WriteElementString("title", _title);
			writer.WriteElementString("link", _link);
			writer.WriteElementString("description", _description);
			foreach(RssItem item in _items)
			{
				writer.WriteStartElement("item");
				WriteElement(writer, "title", item.Title);
				WriteElement(writer, "link", item.Link);
				WriteElement(writer, "description", item.Description);
				WriteElement(writer, "category", item.Category);
				// MinValue is the no-date marker, so such an item gets no pubDate element.
				if(item.PubDate != DateTime.MinValue)
					writer.WriteElementString("pubDate", RssItem.FormatRfc822(item.PubDate));
				writer.WriteEndElement();
			}
		}

		public override string ToString()
		{
			return _title;
		}

		#region Private implementation
		private void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// The collection's empty name is replaced by "Items"; RssItem raises no events, so only
		/// changes to the collection itself arrive here.
		/// </summary>
		private void OnItemsChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("Items");
		}

		private static string ReadElement(XmlNode parent, string name)
		{
			// The name is a relative path, so only a direct child matches; an empty element gives
			// an empty string, not null.
			XmlNode node = parent.SelectSingleNode(name);
			return node == null ? null : node.InnerText;
		}

		private static void WriteElement(XmlWriter writer, string name, string value)
		{
			if(value != null)
				writer.WriteElementString(name, value);
		}
		#endregion
	}

	/// <summary>
	/// The items of a channel, typed for the PropertyGrid's collection editor.
	/// </summary>
	public class RssItemCollection : NotifyingCollection
	{
		public RssItem this[int index]
		{
			get { return (RssItem)List[index]; }
			// Setting through List raises OnSetComplete and thus PropertyChanged.
			set { List[index] = value; }
		}

		public int Add(RssItem item)
		{
			return List.Add(item);
		}
	}
}
