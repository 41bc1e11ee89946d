/*
 * Gives each xUnit test its own local server, loaded from an XML data file, started in the
 * constructor and stopped in Dispose after the test. Tests call StartManager or
 * StartSellersManager to point the static API settings at that server and build a manager for a
 * seller account. AssertSuccessful fails a test with the response's error messages.
 */
using System;
using System.IO;
using Common;
using eBayAPIManager;
using eBayServer;
using Xunit;

namespace BackEnd.Tests.eBay
{
    /// <summary>
    /// Starts the eBay stand-in server on eBay/Data/eBayServerData.xml for each test and points
    /// eBayAPISettingsType (Trading, SOA and REST addresses, the application's keys) at it.
    /// </summary>
    public abstract class eBayServerTestBase : IDisposable
    {
        /// <summary>
        /// Token that StartSellersManager uses when no other token is passed.
        /// </summary>
        protected const string SellerToken = "AgAAAA-anvil-seller";

        protected readonly eBayServerStandIn server;

        protected eBayServerTestBase()
        {
            // The path is built from the test output directory, so the data file must be present
            // there at run time.
            server = new eBayServerStandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eBay", "Data", "eBayServerData.xml"));
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
        }

        protected eBayAPIManagerType StartManager(eBaySellerAccountDO sellerAccount)
        {
            // These settings are static, so they are set again on every call to point at this
            // test's server before the manager is built.
            eBayAPISettingsType.TradingApiEndPoint = server.TradingApiEndPoint;
            eBayAPISettingsType.ProductServiceEndPoint = server.BaseUrl + "services/marketplacecatalog/ProductService/v1";
            eBayAPISettingsType.ProductMetadataServiceEndPoint = server.BaseUrl + "services/marketplacecatalog/ProductMetadataService/v1";
            eBayAPISettingsType.SellerProfilesManagementServiceEndPoint = server.BaseUrl + "services/selling/v1/SellerProfilesManagementService";
            eBayAPISettingsType.RestApiBaseAddress = server.BaseUrl;
            eBayAPISettingsType.AppId = "test-app-id";
            eBayAPISettingsType.DevId = "test-dev-id";
            eBayAPISettingsType.CertId = "test-cert-id";
            eBayAPISettingsType.RuName = "test-ru-name";
            return new eBayAPIManagerType(new LogManagerType(new LogConfigType()), sellerAccount);
        }

        protected eBayAPIManagerType StartSellersManager(string token = SellerToken)
        {
            return StartManager(new eBaySellerAccountDO { eBayUserId = "anvil_seller", AccessToken = token });
        }

        protected static void AssertSuccessful(MyAbstractResponseType result)
        {
            // The error messages become the failure text, joined by "; ", so errors "A" and "B"
            // show as "A; B".
            Assert.True(result.IsSuccessful(), string.Join("; ", result.ErrorMessages));
        }
    }
}
