using System;
using System.Collections;
using System.ComponentModel;

namespace rsscreator.Xml
{
	/// <summary>
	/// The base of the typed collections the PropertyGrid's collection editor fills: it raises
	/// PropertyChanged, with an empty name, when items are added, removed, replaced or cleared.
	/// </summary>
	public abstract class NotifyingCollection : CollectionBase
	{
		public event PropertyChangedEventHandler PropertyChanged;

		#region CollectionBase overrides
		protected override void OnInsertComplete(int index, object value)
		{
			OnPropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			OnPropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			OnPropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
		}

		protected override void OnClearComplete()
		{
			OnPropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
		}
		#endregion

		protected void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
				PropertyChanged(sender, e);
		}
	}
}
