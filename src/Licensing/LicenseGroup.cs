/*
 * Holds a license group's numeric ID and name, filled either from an XML node through TokenHelper
 * or through setters that call EnsureEditable first. BuildXml writes the two values back under a
 * License root, leaving out any value that is unset.
 */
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

		/// <summary>
		/// Resets the name to empty before the lookup, then lets TokenHelper fill both fields from
		/// child nodes of node.
		/// </summary>
		internal LicenseGroup(XmlNode node)
		{
			_LicenseGroupName = string.Empty;
			TokenHelper.GetInt32Node(node, "LicenseGroupID", ref _LicenseGroupID);
			TokenHelper.GetStringNode(node, "LicenseGroupName", ref _LicenseGroupName, true);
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
			XmlDocument doc = XmlUtil.CreateDocument("License");

			// An ID of 0 or below is omitted entirely. Example: ID 0 with name "" yields a License
			// root with no children.
			if (LicenseGroupID > 0)
			{
				XmlUtil.AppendToRoot(ref doc, "LicenseGroupID", _LicenseGroupID);
			}
			if (!string.IsNullOrEmpty(LicenseGroupName))
			{
				XmlUtil.AppendToRoot(ref doc, "LicenseGroupName", LicenseGroupName);
			}

			return doc;
		}
	}
}
