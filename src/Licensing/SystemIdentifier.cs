using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// The base class for all system identifiers.
    /// </summary>
    public abstract class SystemIdentifier
    {
        /// <summary>
        /// The type of this system identifier.
        /// </summary>
        abstract public string Type
        {
            get;
        }

        /// <summary>
        /// The name of this system identifier.
        /// </summary>
        protected string m_name = string.Empty;
        /// <summary>
        /// The plaintext value of this system identifier.
        /// </summary>
        protected string m_value = string.Empty;
        /// <summary>
        /// The type of this system identifier.
        /// </summary>
        protected string m_type = string.Empty;
        /// <summary>
        /// The hashed value of this system identifier.
        /// </summary>
        protected string m_valueHash = string.Empty;

        /// <summary>
        /// The number ID that is used to make the default names of system identifiers unique.
        /// </summary>
        protected static int m_defaultIdNumber = 1;

        /// <summary>
        /// Initializes a new instance of the SystemIdentifier class with no parameters.
        /// </summary>
        public SystemIdentifier()
        {
            m_name = "Identifier" + m_defaultIdNumber;

            ++m_defaultIdNumber;
            m_type = "Unknown";
        }

        /// <summary>
        /// Initializes a new instance of the SystemIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="value">The value of this instance.</param>
        public SystemIdentifier(string value)
        {
            m_name = "Identifier" + m_defaultIdNumber;

            m_type = "Unknown";
            m_value = value;

            ++m_defaultIdNumber;
        }

        /// <summary>
        /// Initializes a new instance of the SystemIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="name">The name of this instance.</param>
        /// <param name="value">The value of this instance.</param>
        public SystemIdentifier(string name, string value)
        {
            m_name = name;

            m_type = "Unknown";
            m_value = value;
        }

        /// <summary>
        /// Initializes a new instance of the SystemIdentifier class using the specified parameters.
        /// </summary>
        /// <param name="name">The name of this instance.</param>
        /// <param name="value">The value of this instance.</param>
        /// <param name="hash">The value hash of this instance.</param>
        /// <param name="type">The type of this instance.</param>
        public SystemIdentifier(string name, string value, string hash, string type)
        {
            m_name = name;

            m_type = type;
            m_value = value;
            m_valueHash = hash;
        }

        /// <summary>
        /// The name of the system identifier.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// The value of the system identifier.
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// The SHA512 hash of the value of the system identifier.
        /// </summary>
        public string ValueHash
        {
            get
            {
                if (string.IsNullOrEmpty(m_valueHash) == false)
                {
                    return m_valueHash;
                }

                using (var sha512 = new SHA512CryptoServiceProvider())
                {
                    return Convert.ToBase64String(sha512.ComputeHash(Encoding.ASCII.GetBytes(m_value)));
                }
            }
            set { m_valueHash = value; }
        }

        /// <summary>
        /// Returns a string representation of this instance.
        /// </summary>
        /// <returns>The generated string.</returns>
        public override string ToString()
        {
            return "<SystemIdentifier Name=\"" + m_name + "\" Type=\"" + Type + "\" Hash=\"" + this.ValueHash + "\"/>";
        }

        /// <summary>
        /// Returns a string representation of this instance in the format used to generate a license.
        /// </summary>
        /// <returns>The generated string.</returns>
        public string ToActivationDataString()
        {
            return "<SystemIdentifier Name=\"" + m_name + "\" Type=\"" + Type + "\" Hash=\"" + this.ValueHash + "\"/>";
        }

        /// <summary>
        /// Generates an XML document from this instance.
        /// </summary>
        /// <returns>The generated XML document.</returns>
        public XmlDocument ToXml()
        {
            XmlDocument doc = XmlUtil.CreateDocument("SystemIdentifier");

            XmlAttribute nameAttrib = doc.CreateAttribute("name");
            nameAttrib.Value = this.Name;
            doc.DocumentElement.Attributes.Append(nameAttrib);

            XmlAttribute typeAttrib = doc.CreateAttribute("type");
            typeAttrib.Value = this.Type;
            doc.DocumentElement.Attributes.Append(typeAttrib);

            XmlAttribute hashAttrib = doc.CreateAttribute("hash");
            hashAttrib.Value = this.ValueHash;
            doc.DocumentElement.Attributes.Append(hashAttrib);

            return doc;
        }

        /// <summary>
        /// Returns a value that indicates whether the system identifier instances are equivalent.
        /// </summary>
        /// <param name="obj">The system identifier instance to test for equality.</param>
        /// <returns>True if the instances are equal, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            return this == (SystemIdentifier)obj;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The generated hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a value that indicates whether the specified system identifier instances are equivalent.
        /// </summary>
        /// <param name="a">A system identifier instance.</param>
        /// <param name="b">A system identifier instance.</param>
        /// <returns>True if the instances are equal, otherwise false.</returns>
        public static bool operator ==(SystemIdentifier a, SystemIdentifier b)
        {
            if (((object)a == null) && ((object)b == null))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            if (a.Type == b.Type)
            {
                return (a.ValueHash == b.ValueHash);
            }

            return false;
        }

        /// <summary>
        /// Returns a value that indicates whether the specified system identifier instances are not equivalent.
        /// </summary>
        /// <param name="a">A system identifier instance.</param>
        /// <param name="b">A system identifier instance.</param>
        /// <returns>True if the instances are not equal, otherwise false.</returns>
        public static bool operator !=(SystemIdentifier a, SystemIdentifier b)
        {
            return (a == b) == false;
        }

        /// <summary>
        /// Parses the system identifier from the specified string.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <param name="identifier">The system identifier that was parsed.</param>
        /// <returns>True if the system identifier was parsed, otherwise false.</returns>
        public static bool TryParse(string value, out SystemIdentifier identifier)
        {
            string name = "", myType = "", hash = "";

            XmlDocument xdoc = new XmlDocument();

            try
            {
                xdoc.XmlResolver = null;
                xdoc.LoadXml(value);

                foreach (XmlNode node in xdoc.GetElementsByTagName("SystemIdentifier"))
                {
                    if (node.SelectSingleNode("FingerPrint") != null)
                    {
                        if (node.SelectSingleNode("Name") != null)
                        {
                            name = node.SelectSingleNode("Name").InnerText;
                        }

                        myType = node.SelectSingleNode("FingerPrint").InnerText;
                        hash = node.SelectSingleNode("Hash").InnerText;
                    }
                    else
                    {
                        if (node.Attributes["type"] != null)
                        {
                            if (node.Attributes["name"] != null)
                            {
                                name = node.Attributes["name"].Value;
                            }

                            myType = node.Attributes["type"].Value;
                            hash = node.Attributes["hash"].Value;
                        }
                    }

                    switch (myType)
                    {
                        case "ComputerName":
                            identifier = new ComputerNameIdentifier();
                            break;

                        case "DomainName":
                            identifier = new DomainNameIdentifier();
                            break;

                        case "LicenseIDIdentifier":
                            identifier = new LicenseIDIdentifier();
                            break;

                        case "NicIdentifier":
                            identifier = new NicIdentifier();
                            break;

                        case "ServerHostName":
                            identifier = new ServerHostNameIdentifier();
                            break;

                        case "UserName":
                            identifier = new UserNameIdentifier();
                            break;

                        case "TpmIdentifier":
                            identifier = new TpmIdentifier();
                            break;

                        case "MacSerialNumberIdentifier":
                            identifier = new MacSerialNumberIdentifier();
                            break;

                        default:
                            identifier = new CustomSystemIdentifier(name, hash, hash, myType);
                            break;
                    }

                    if (identifier is CustomSystemIdentifier == false)
                    {
                        if (string.IsNullOrEmpty(name) == false)
                        {
                            identifier.Name = name;
                        }

                        identifier.Value = hash;
                        identifier.ValueHash = hash;
                    }

                    return true;
                }
            }
            catch (Exception)
            {
                identifier = null;
                return false;
            }

            identifier = null;
            return false;
        }

        /// <summary>
        /// Parses the system identifier from the specified string.
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <param name="identifier">The system identifier that was parsed.</param>
        /// <returns>True if the system identifier was parsed, otherwise false.</returns>
        public static bool FromXmlString(string value, ref SystemIdentifier identifier)
        {
            return TryParse(value, out identifier);
        }

        /// <summary>
        /// Returns a value that indicates whether this instance and the specified system identifier are equivalent.
        /// </summary>
        /// <param name="other">The system identifier to compare with.</param>
        /// <returns>True if the instances are equal, otherwise false.</returns>
        public bool IsMatch(SystemIdentifier other)
        {
            return this == other;
        }

        /// <summary>
        /// Generates the XML document used to represent the system identifiers in a license.
        /// </summary>
        /// <param name="identifiers">A list of system identifiers.</param>
        /// <returns>The generated XML document.</returns>
        public static XmlDocument GenerateActivationDataXml(List<SystemIdentifier> identifiers)
        {
            if (identifiers.Count < 1)
            {
                return null;
            }

            XmlDocument doc = XmlUtil.CreateDocument("SingleLevelActivationData");

            foreach (SystemIdentifier identifier in identifiers)
            {
                XmlUtil.CopyXmlInto(ref doc, identifier.ToXml());
            }

            XmlDocument newDoc = XmlUtil.CreateDocument("ActivationData");
            XmlUtil.CopyXmlInto(ref newDoc, doc);

            return newDoc;
        }
    }
}
