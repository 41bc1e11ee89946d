/*
 * Builds an eBayAPIManagerType against an endpoint nothing listens on, then checks how a failed
 * call comes back and how ProcessApiResponseForErrorCode17 judges a reply's errors. StartManager
 * writes the static eBayAPISettingsType fields before constructing the manager, together with a
 * log manager that has the API category enabled and writes into the folder given. The failing call
 * must return a result holding the request and no response rather than throw, and it must leave a
 * log file named by site, seller, request type and status.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Common;
using eBayAPIManager;
using eBayAPIManager.ebaySvc;
using Xunit;

namespace BackEnd.Tests.eBay
{
    /// <summary>
    /// The manager made as the desktop program makes it: from the settings, with a seller account
    /// and a log manager. No eBay server is needed here: the endpoints name a closed local port.
    /// The settings and the log manager are static, so the eBay tests share one collection and
    /// never run at the same time.
    /// </summary>
    [Collection("eBayAPISettings")]
    public class eBayAPIManagerStartTests
    {
        private static eBayAPIManagerType StartManager(string logFolder)
        {
            // Port 0 lets the system pick a free port; stopping the listener at once leaves that
            // port closed, so connections to it are refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // These settings are static and shared by every test in the collection.
            eBayAPISettingsType.TradingApiEndPoint = $"http://127.0.0.1:{closedPort}/wsapi";
            eBayAPISettingsType.AppId = "test-app-id";
            eBayAPISettingsType.DevId = "test-dev-id";
            eBayAPISettingsType.CertId = "test-cert-id";

            var logManager = new LogManagerType(new LogConfigType
            {
                LogFileName = Path.Combine(logFolder, "test.log"),
                EnabledCategories = { LogCategory.API }
            });
            var sellerAccount = new eBaySellerAccountDO
            {
                eBayUserId = "test_seller",
                AccessToken = "test-access-token",
                IsOAuth2Token = true,
                RefreshToken = "test-refresh-token",
                AccessTokenExpiresAt = DateTime.UtcNow.AddHours(2)
            };
            return new eBayAPIManagerType(logManager, sellerAccount);
        }

        [Fact]
        public void AJobThatCannotReachEbayReportsTheFailureInItsResultAndLogsTheRequest()
        {
            string logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(logFolder);
            try
            {
                eBayAPIManagerType manager = StartManager(logFolder);

                // The call cannot connect, yet it returns a result instead of throwing.
                MyApiResponseType result = manager.VerifyAddItem(new ItemType { Title = "Anvil" }, SiteCodeType.US);

                Assert.False(result.IsSuccessful());
                Assert.Null(result.ApiResponse);
                Assert.IsType<VerifyAddItemRequestType>(result.ApiRequest);
                // A result without a response does not count as error 17.
                Assert.False(manager.ProcessApiResponseForErrorCode17(result));
                // Exactly one file must match: site US, seller test_seller, the request type, a
                // dt_ stamp and the ERROR suffix. It must also contain the item title.
                string xmlLog = Assert.Single(Directory.GetFiles(logFolder, "US_test_seller_VerifyAddItemRequestType_dt_*_ERROR.txt"));
                Assert.Contains("Anvil", File.ReadAllText(xmlLog));
            }
            finally
            {
                // The folder is removed even when an assertion fails.
                Directory.Delete(logFolder, true);
            }
        }

        /// <summary>
        /// Only an Error-severity entry with code 17 counts; a warning with code 17 or an error
        /// with code 21 does not.
        /// </summary>
        [Theory]
        [InlineData(SeverityCodeType.Error, "17", true)]
        [InlineData(SeverityCodeType.Warning, "17", false)]
        [InlineData(SeverityCodeType.Error, "21", false)]
        public void ErrorCode17CountsOnlyAsAnError(SeverityCodeType severity, string errorCode, bool expected)
        {
            eBayAPIManagerType manager = StartManager(Path.GetTempPath());
            var result = new MyApiResponseType
            {
                ApiResponse = new GetItemResponseType
                {
                    Errors = new[] { new ErrorType { SeverityCode = severity, ErrorCode = errorCode } }
                }
            };

            Assert.Equal(expected, manager.ProcessApiResponseForErrorCode17(result));
        }
    }
}
