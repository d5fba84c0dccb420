using com.garravan.Client.Compatibility.ProtectionPLUS4;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using Xunit;

namespace Security.Tests
{
    public class ErrorAndTableTests
    {
        [Fact]
        public void ErrorShapesShareOneCodeAndMessage()
        {
            LicenseError error = new LicenseError(ErrorCodes.RefreshRequestWithoutInstallationCode);
            Assert.Equal(LicenseError.ERROR_INSTALLATIONID_REQUIRED, error.Code);
            Assert.Equal(error.ErrorString, new LicenseError(LicenseError.ERROR_INSTALLATIONID_REQUIRED).ErrorString);
            Assert.NotEqual("", error.ErrorString);

            error.Code = LicenseError.LicenseErrors.None;
            Assert.Equal(LicenseError.SUCCESS, error.ErrorCode);
            Assert.Equal(LicenseErrorEnum.None, error.LicenseErrorEnum);
        }

        [Fact]
        public void ActivationKeyIsGroupedWithTheStringTableSeparator()
        {
            using (ManualActivationKey key = new ManualActivationKey("13456789BCDF", 1, 1))
            {
                Assert.Equal("1345-6789-BCDF-", key.ActivationKeyFormatted);
            }
        }

        [Fact]
        public void RequestFileHtmlPostsToTheDefaultForm()
        {
            string html = new ManualRequestFile("a+b", "unused").ToString();
            Assert.Contains("<title>Manual License Request</title>", html);
            Assert.Contains("action=\"https://secure2.garravan.com/Server/ManualRequest.aspx?type=1\"", html);
            Assert.Contains("value=\"a%2bb\"", html);
        }
    }
}
