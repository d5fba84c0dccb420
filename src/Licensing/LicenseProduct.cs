/*
 * Holds a product's ID, name and optional custom data, loaded from an XML node or set through
 * setters guarded by EnsureEditable. BuildXml serialises them under a License root. The ID is
 * written unconditionally, the name falls back to the literal "1" when empty, and custom data is
 * embedded as XML when it parses or as text when it does not.
 */
using System.Xml;

namespace com.garravan.Client.Licensing
{
	public class LicenseProduct : LicenseDataObject
	{
		private int _ProductID;
		private string _ProductName = "";
		private string _CustomData;

		public LicenseProduct()
		{
		}

		internal LicenseProduct(XmlNode node)
		{
			_ProductName = "";

			TokenHelper.GetInt32Node(node, "ProductID", ref _ProductID);
			// Custom data is read from a nested License/CustomData path, while the ID and name are
			// read from direct children of node.
			TokenHelper.GetStringNode(node, "License/CustomData", ref _CustomData, false);
			TokenHelper.GetStringNode(node, "ProductName", ref _ProductName, true);
		}

		public int ProductID
		{
			get
			{
				return _ProductID;
			}
			set
			{
				EnsureEditable();
				_ProductID = value;
			}
		}

		/// <summary>
		/// Internal alias for ProductID, with no setter, so it bypasses no EnsureEditable check.
		/// </summary>
		internal int ID
		{
			get
			{
				return ProductID;
			}
		}

		public string ProductName
		{
			get
			{
				return _ProductName;
			}
			set
			{
				EnsureEditable();
				_ProductName = value;
			}
		}

		public string CustomData
		{
			get
			{
				return _CustomData;
			}
			set
			{
				EnsureEditable();
				_CustomData = value;
			}
		}

		internal XmlDocument ToXml()
		{
			return BuildXml();
		}

		internal virtual XmlDocument BuildXml()
		{
			XmlDocument doc = XmlUtil.CreateDocument("License");

			// Written even when the ID is 0, unlike LicenseGroup, which drops a non-positive ID.
			XmlUtil.AppendToRoot(ref doc, "ProductID", _ProductID);
			if (!string.IsNullOrEmpty(ProductName))
			{
				XmlUtil.AppendToRoot(ref doc, "ProductName", ProductName);
			}
			else
			{
				XmlUtil.AppendToRoot(ref doc, "ProductName", "1");
			}
			if (!string.IsNullOrEmpty(CustomData))
			{
				bool bFailed = false;
				XmlDocument customDocument = new XmlDocument();
				// With no resolver, parsing custom data does not fetch external DTDs or entities.
				customDocument.XmlResolver = null;
				try
				{
					customDocument.LoadXml(CustomData);
				}
				catch
				{
					// Any parse failure, including text that is not XML at all, is swallowed here
					// and only switches to the plain text branch.
					bFailed = true;
				}
				if (!bFailed)
				{
					// Wraps the parsed document in a CustomData root before copying it into doc,
					// so the parsed markup ends up under a CustomData element.
					XmlDocument customDataDocument = XmlUtil.CreateDocument("CustomData");
					XmlUtil.CopyXmlInto(ref customDataDocument, customDocument);
					XmlUtil.CopyXmlInto(ref doc, customDataDocument);
				}
				else
				{
					// Example: custom data "abc" fails to parse and is added as a CustomData
					// element holding the raw string.
					XmlUtil.AppendToRoot(ref doc, "CustomData", CustomData);
				}
			}

			return doc;
		}
	}
}
