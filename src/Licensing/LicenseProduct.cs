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

			XmlIntReader.Read(node, "ProductID", ref _ProductID);
			XmlStringReader.Read(node, "License/CustomData", ref _CustomData, false);
			XmlStringReader.Read(node, "ProductName", ref _ProductName, true);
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
			XmlDocument doc = TemplateLoader.Load("License");

			XmlIntElementWriter.Write(ref doc, "ProductID", _ProductID);
			if (!string.IsNullOrEmpty(ProductName))
			{
				ElementWriter.Write(ref doc, "ProductName", ProductName);
			}
			else
			{
				ElementWriter.Write(ref doc, "ProductName", "1");
			}
			if (!string.IsNullOrEmpty(CustomData))
			{
				bool bFailed = false;
				XmlDocument customDocument = new XmlDocument();
				customDocument.XmlResolver = null;
				try
				{
					customDocument.LoadXml(CustomData);
				}
				catch
				{
					bFailed = true;
				}
				if (!bFailed)
				{
					XmlDocument customDataDocument = TemplateLoader.Load("CustomData");
					XmlDocumentMerger.Merge(ref customDataDocument, customDocument);
					XmlDocumentMerger.Merge(ref doc, customDataDocument);
				}
				else
				{
					ElementWriter.Write(ref doc, "CustomData", CustomData);
				}
			}

			return doc;
		}
	}
}
