/*
 * Splits the download text from an update-check reply into server, port, path or file name, user
 * name and password. When no port is given, it fills in the standard port for the scheme. All the
 * work happens once in the constructor; the properties only read the results, and any part the
 * text lacks stays an empty string.
 */
namespace com.garravan.Client.WebService.XmlLicenseService
{
    using System;

    public class UpdateCheckDownloadUrl
    {
        private int m_Port;
        private string m_ServerName = "";
        private string m_PathOrFileName = "";
        private string m_UserName = "";
        private string m_Password = "";

        public UpdateCheckDownloadUrl(string downloadUrl)
        {
            // A URL whose user is ftp with an empty password is rewritten to use the user
            // Anonymous before any splitting.
            downloadUrl = downloadUrl.Replace("ftp://ftp:@", "ftp://Anonymous:@");
            // Text without the separator is kept whole as ServerName, leaving Port at 0 and the
            // other parts empty.
            if (!downloadUrl.Contains(StringResources.LookupString(45764)))
            {
                this.m_ServerName = downloadUrl;
                return;
            }
            string[] parts = downloadUrl.Split(new string[] { StringResources.LookupString(45764) }, StringSplitOptions.None);
            this.m_ServerName = parts[0];
            int.TryParse(parts[1], out this.m_Port);
            if (this.m_Port == 0)
            {
                if (this.m_ServerName.StartsWith("ftps://", StringComparison.OrdinalIgnoreCase))
                {
                    this.m_Port = 990;
                }
                else if (this.m_ServerName.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase))
                {
                    this.m_Port = 21;
                }
                else if (this.m_ServerName.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                {
                    this.m_Port = 80;
                }
                else if (this.m_ServerName.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    this.m_Port = 443;
                }
            }
            // Later fields are optional and are read only when the split produced enough parts;
            // anything past the fifth part is ignored.
            if (parts.Length >= 3)
            {
                this.m_PathOrFileName = parts[2];
            }
            if (parts.Length >= 4)
            {
                this.m_UserName = parts[3];
            }
            if (parts.Length >= 5)
            {
                this.m_Password = parts[4];
            }
        }

        public int Port
        {
            get
            {
                return this.m_Port;
            }
        }

        public string Password
        {
            get
            {
                return this.m_Password;
            }
        }

        public string PathOrFileName
        {
            get
            {
                return this.m_PathOrFileName;
            }
        }

        public string ServerName
        {
            get
            {
                return this.m_ServerName;
            }
        }

        public string UserName
        {
            get
            {
                return this.m_UserName;
            }
        }
    }
}
