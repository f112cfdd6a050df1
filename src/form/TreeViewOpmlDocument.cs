using System;
using System.ComponentModel;
using System.Windows.Forms;
using rsscreator.Xml;

namespace rsscreator.form
{
	/// <summary>
	/// Shows an OPML document as a tree: a root node that stands for the document and, nested
	/// below it, a node per outline. A label edited in the tree becomes that outline's text.
	/// </summary>
	public class TreeViewOpmlDocument : System.Windows.Forms.TreeView
	{
		#region Enums
		public enum ContentTypes
		{
			Url
		}

		public enum ViewStyles
		{
			List
		}
		#endregion

		#region Member Variables
		private ContentTypes _contentType;
		private ViewStyles _viewStyle;
		#endregion

		public TreeViewOpmlDocument(IContainer container)
		{
			container.Add(this);
		}

		#region Properties
		public ContentTypes ContentType
		{
			get { return _contentType; }
			set { _contentType = value; }
		}

		public ViewStyles ViewStyle
		{
			get { return _viewStyle; }
			set { _viewStyle = value; }
		}
		#endregion

		/// <summary>
		/// Clears the tree and shows the document: the root has no outline item.
		/// </summary>
		public void Populate(OpmlDocument document)
		{
			BeginUpdate();
			Nodes.Clear();
			TreeNodeOpmlOutline root = new TreeNodeOpmlOutline(document.Head.Title, null);
			Nodes.Add(root);
			AddOutlines(root.Nodes, document.Outlines);
			root.ExpandAll();
			EndUpdate();
		}

		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnAfterLabelEdit(e);

			OpmlOutline outline = ((TreeNodeOpmlOutline)e.Node).OpmlOutlineItem;
			if(!e.CancelEdit && e.Label != null && outline != null)
				outline.Text = e.Label;
		}

		private void AddOutlines(TreeNodeCollection nodes, OpmlOutlineCollection outlines)
		{
			foreach(OpmlOutline outline in outlines)
			{
				TreeNodeOpmlOutline node = new TreeNodeOpmlOutline(outline.Text, outline);
				nodes.Add(node);
				AddOutlines(node.Nodes, outline.Outlines);
			}
		}

		#region TreeNodeOpmlOutline
		public class TreeNodeOpmlOutline : TreeNode
		{
			private OpmlOutline _opmlOutlineItem;

			public TreeNodeOpmlOutline(string text, OpmlOutline opmlOutlineItem) : base(text)
			{
				OpmlOutlineItem = opmlOutlineItem;
			}

			/// <summary>
			/// The outline the node shows, also kept in Tag; null for the document's root node.
			/// </summary>
			public OpmlOutline OpmlOutlineItem
			{
				get { return _opmlOutlineItem; }
				set
				{
					_opmlOutlineItem = value;
					Tag = value;
				}
			}
		}
		#endregion
	}
}
