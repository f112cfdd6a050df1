using System;
using System.Xml;

namespace rsscreator.Xml
{
	/// <summary>
	/// A document that the editor can store in a file and show through a stylesheet.
	/// </summary>
	public interface IPersistentManager
	{
		/// <summary>
		/// Writes the document to the file at path.
		/// </summary>
		void Save(string path);

		/// <summary>
		/// Writes the document's XML to xmlPath and the stylesheet's output for it to htmlPath.
		/// </summary>
		void Transform(XmlReader stylesheet, string xmlPath, string htmlPath);
	}
}
