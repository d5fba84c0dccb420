using System;
using System.IO;
using System.Text;


namespace com.garravan.Client.Utils
{
	public class ManualRequestFile
	{
		private string requestData = String.Empty;
		private string requestFilePath = String.Empty;
		
		private string requestFormUrl = StringResources.LookupString(42651);
		private string markupTop = GetMarkupTop();
		private string markupBottom = GetMarkupBottom();


		/// <summary>
		/// Creates a new instance of ManualRequestFile to the specified file path using the specified license
		/// request data.
		/// </summary>
		/// <param name="requestData">The license request data.</param>
		/// <param name="requestFilePath">The file path.</param>
		public ManualRequestFile(string requestData, string requestFilePath)
		{
            this.RequestData = requestData;
            this.RequestFilePath = requestFilePath;
		}


		/// <summary>
		/// Saves the contents to the file.
		/// </summary>
		public void Save()
		{
			File.WriteAllText(this.RequestFilePath, this.ToString());
		}


		public override string ToString()
		{
			return string.Format(@"<html>{0}{1}{2}</html>", this.MarkupTop, this.FormMarkup, this.MarkupBottom);
		}

		#region Properties

		/// <summary>
		/// The license request data posted by the form.
		/// </summary>
		public string RequestData
		{
			get
			{
				return this.requestData;
			}
			set
			{
                this.requestData = value;
			}
		}


		/// <summary>
		/// The file path to save the file to
		/// </summary>
		public string RequestFilePath
		{
			get
			{
				return this.requestFilePath;
			}
			set
			{
                this.requestFilePath = value;
			}
		}


		/// <summary>
		/// The markup that will exist at the top of the file.  This is presented for derived classes
		/// to override.
		/// </summary>
		public virtual string MarkupTop
		{
            get { return this.markupTop; }
            set { this.markupTop = value; }
		}


		/// <summary>
		/// The markup that will exist at the bottom of the file.  This is presented for derived classes
		/// to override.
		/// </summary>
		public virtual string MarkupBottom
		{
            get { return this.markupBottom; }
            set { this.markupBottom = value; }
		}


		/// <summary>
		/// The URL to post the request to.  This is presented for derived classes
		/// to override.
		/// </summary>
		public virtual string RequestFormUrl
		{
            get { return this.requestFormUrl; }
            set { this.requestFormUrl = value; }
		}

		#endregion


		/// <summary>
		/// The middle section of the markup.  This is the concatenation of the MarkupTop, this properties
		/// value, and the MarkupBottom strings.
		/// </summary>
		protected virtual string FormMarkup
		{
			get
			{
                StringBuilder html = new StringBuilder();
				html.AppendLine("<form action=\"" + this.RequestFormUrl +"?type=1\" method=\"post\">");
				html.AppendLine("<input type=\"hidden\" name=\"request\" value=\"" + EncodeFormValue(this.requestData) + "\">");
				html.AppendLine("<input type=\"submit\" value=\"Submit\">");
				html.AppendLine("</form>");

				return html.ToString();
			}
		}


        private static string EncodeFormValue(string input)
        {
            return input.Replace("+", "%2b").Replace("&", "%26").Replace("=", "%3d");
        }

        private static string GetMarkupTop()
        {
            StringBuilder html = new StringBuilder();
            html.AppendLine(StringResources.LookupString(43190));
            html.AppendLine(StringResources.LookupString(43174));
            html.AppendLine(StringResources.LookupString(43223));
            html.AppendLine(StringResources.LookupString(43323));
            html.AppendLine(StringResources.LookupString(43274));
            html.AppendLine(StringResources.LookupString(43434));
            html.AppendLine(StringResources.LookupString(43399));
            html.AppendLine(StringResources.LookupString(43503));
            html.AppendLine(StringResources.LookupString(43562));
            html.AppendLine(StringResources.LookupString(43520));
            html.AppendLine(StringResources.LookupString(43635));
            html.AppendLine(StringResources.LookupString(43613));
            html.AppendLine(StringResources.LookupString(43682));
            html.AppendLine(StringResources.LookupString(43752));
            html.AppendLine("");
            html.AppendLine(StringResources.LookupString(43821));
            html.AppendLine(StringResources.LookupString(43900));
            html.AppendLine(StringResources.LookupString(43852));
            html.AppendLine(StringResources.LookupString(43955));
            html.AppendLine(StringResources.LookupString(43937));
            html.AppendLine(StringResources.LookupString(43929));
            html.AppendLine(StringResources.LookupString(43920));
            return html.ToString();
        }

        private static string GetMarkupBottom()
        {
            StringBuilder html = new StringBuilder();
            html.AppendLine("  </body>");
            return html.ToString();
        }
    }
}
