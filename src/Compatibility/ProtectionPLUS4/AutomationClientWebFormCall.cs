using System.Globalization;
using System.Text.RegularExpressions;
using com.garravan.Client.WebService;
namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
	/// <summary>
	/// A call to one of the PLUS4 automation web forms (<see cref="PostEvalData"/>, <see cref="PostRegData"/>).
	/// The web form answers with its values as elements, e.g. <c>&lt;ResultCode&gt;0&lt;/ResultCode&gt;</c>.
	/// </summary>
	public abstract class AutomationClientWebFormCall : WebFormCall
	{
		private int _automationClientErrorCode;
		/// <summary>
		/// Gets the <see cref="AutomationClientError"/> value (or the web form's own non-zero result code) of a failed call.
		/// </summary>
		public int AutomationClientErrorCode
		{
			get
			{
				return this._automationClientErrorCode;
			}
			protected set
			{
				this._automationClientErrorCode = value;
			}
		}
		protected AutomationClientWebFormCall(string url, WebFormCallHttpMethod method) : base(url, method)
		{
		}
		/// <summary>
		/// Reads the integer value of the element <paramref name="name"/> from the web form's response.
		/// </summary>
		/// <param name="name">Name of the value (element) to read.</param>
		/// <param name="value">The value read; 0 if none was found.</param>
		/// <returns>True if the response holds the value as an integer; otherwise false.</returns>
		protected bool TryParseValueFromResponse(string name, out int value)
		{
			value = 0;
			Match match = Regex.Match(this.Response, "<" + Regex.Escape(name) + @">\s*(-?\d+)\s*</" + Regex.Escape(name) + ">");
			return match.Success && int.TryParse(match.Groups[1].Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
		}
	}
}
