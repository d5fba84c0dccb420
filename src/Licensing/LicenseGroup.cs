using System.Xml;

namespace com.garravan.Client.Licensing
{
	public class LicenseGroup : LicenseDataObject
	{
		private int _LicenseGroupID;
		private string _LicenseGroupName = string.Empty;

		public LicenseGroup()
		{
		}

		internal LicenseGroup(XmlNode node)
		{
			_LicenseGroupName = string.Empty;
			XmlIntReader.Read(node, "LicenseGroupID", ref _LicenseGroupID);
			XmlStringReader.Read(node, "LicenseGroupName", ref _LicenseGroupName, true);
		}

		public int LicenseGroupID
		{
			get
			{
				return _LicenseGroupID;
			}
			set
			{
				EnsureEditable();
				_LicenseGroupID = value;
			}
		}

		public string LicenseGroupName
		{
			get
			{
				return _LicenseGroupName;
			}
			set
			{
				EnsureEditable();
				_LicenseGroupName = value;
			}
		}

		internal XmlDocument ToXml()
		{
			return BuildXml();
		}

		internal virtual XmlDocument BuildXml()
		{
			XmlDocument doc = TemplateLoader.Load("License");

			if (LicenseGroupID > 0)
			{
				XmlIntElementWriter.Write(ref doc, "LicenseGroupID", _LicenseGroupID);
			}
			if (!string.IsNullOrEmpty(LicenseGroupName))
			{
				ElementWriter.Write(ref doc, "LicenseGroupName", LicenseGroupName);
			}

			return doc;
		}
	}
}
