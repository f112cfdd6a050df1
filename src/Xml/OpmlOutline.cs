/*
 * Builds the outline tree and bubbles change notices up it. Each outline listens to its child
 * collection and each collection listens to the outlines it holds, so a change anywhere reaches
 * the root with the same property name. For example, setting Text on a grandchild raises "Text"
 * from the grandchild, its parent's collection, the parent, the top collection and finally
 * OpmlDocument.
 */
using System;
using System.ComponentModel;

namespace rsscreator.Xml
{
	/// <summary>
	/// An outline of an OPML body: its text, the feed it points at and its own outlines.
	/// PropertyChanged is raised for its own properties and for those of the outlines below it.
	/// </summary>
	public class OpmlOutline
	{
		#region Member Variables
		private string _text;
		/// <summary>
		/// Null means the outline has no xmlUrl attribute.
		/// </summary>
		private string _xmlUrl;
		private OpmlOutlineCollection _outlines;
		#endregion

		public event PropertyChangedEventHandler PropertyChanged;

		public OpmlOutline()
		{
			Outlines = new OpmlOutlineCollection();
		}

		#region Properties
		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				OnPropertyChanged(this, new PropertyChangedEventArgs("Text"));
			}
		}

		public string XmlUrl
		{
			get { return _xmlUrl; }
			set
			{
				_xmlUrl = value;
				OnPropertyChanged(this, new PropertyChangedEventArgs("XmlUrl"));
			}
		}

		public OpmlOutlineCollection Outlines
		{
			get { return _outlines; }
			set
			{
				// Unhooking the old collection stops its changes from being raised by this
				// outline.
				if(_outlines != null)
					_outlines.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
				_outlines = value;
				_outlines.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
				OnPropertyChanged(this, new PropertyChangedEventArgs("Outlines"));
			}
		}
		#endregion

		public override string ToString()
		{
			return _text;
		}

		/// <summary>
		/// Serves both the setters and forwarded collection events; the sender becomes this outline
		/// while the name is kept.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, e);
		}
	}

	/// <summary>
	/// Outlines, typed for the PropertyGrid's collection editor; passes on the PropertyChanged
	/// of the outlines it holds.
	/// </summary>
	public class OpmlOutlineCollection : NotifyingCollection
	{
		public OpmlOutline this[int index]
		{
			get { return (OpmlOutline)List[index]; }
			set { List[index] = value; }
		}

		public int Add(OpmlOutline outline)
		{
			return List.Add(outline);
		}

		#region CollectionBase overrides
		/// <summary>
		/// The handler is attached before the base raises its notice, so the added outline reports
		/// its changes from then on.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			((OpmlOutline)value).PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			base.OnInsertComplete(index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((OpmlOutline)value).PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
			base.OnRemoveComplete(index, value);
		}

		/// <summary>
		/// Replacing an item moves the subscription from the old outline to the new one.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			((OpmlOutline)oldValue).PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
			((OpmlOutline)newValue).PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
			base.OnSetComplete(index, oldValue, newValue);
		}

		/// <summary>
		/// CollectionBase.Clear calls this before emptying the list and calls no OnRemoveComplete
		/// for cleared items, so handlers are detached here; OnClearComplete then raises the
		/// notice.
		/// </summary>
		protected override void OnClear()
		{
			foreach(OpmlOutline outline in InnerList)
				outline.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
		}
		#endregion
	}
}
