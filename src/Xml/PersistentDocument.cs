using System;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace rsscreator.Xml
{
	/// <summary>
	/// What the RSS channel and the OPML document share: reading from a URI, saving as UTF-8 XML
	/// and the transform for the preview.
	/// </summary>
	public abstract class PersistentDocument : IPersistentManager
	{
		#region IPersistentManager Members
		public void Save(string path)
		{
			XmlTextWriter writer = new XmlTextWriter(path, Encoding.UTF8);
			try
			{
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				Write(writer);
				writer.WriteEndDocument();
			}
			finally
			{
				writer.Close();
			}
		}

		public void Transform(XmlReader stylesheet, string xmlPath, string htmlPath)
		{
			Save(xmlPath);
			XslCompiledTransform transform = new XslCompiledTransform();
			transform.Load(stylesheet);
			transform.Transform(xmlPath, htmlPath);
		}
		#endregion

		/// <summary>
		/// Writes the document element and what it holds.
		/// </summary>
		protected abstract void Write(XmlWriter writer);

		/// <summary>
		/// Reads XML from a file: or http(s) URI, through the proxy when one is given.
		/// </summary>
		protected static XmlDocument Load(Uri uri, WebProxy webProxy)
		{
			WebRequest request = WebRequest.Create(uri);
			if(webProxy != null)
				request.Proxy = webProxy;

			XmlDocument document = new XmlDocument();
			using(WebResponse response = request.GetResponse())
			{
				document.Load(response.GetResponseStream());
			}
			return document;
		}
	}
}
