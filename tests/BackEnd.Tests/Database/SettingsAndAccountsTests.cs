/*
 * Tests the settings store, the customer and package values kept in it, and the seller account
 * rows, all on the database shared through DatabaseFixture. Settings are keyed by name and,
 * optionally, by site, and a read of a missing setting returns an empty string. The flag and
 * package readers are tested by writing settings and reading them back through the typed getters.
 * The account tests save user responses and check that renames, preference updates and token
 * refresh messages reach the stored rows.
 */
using System;
using System.Data;
using System.Linq;
using Common;
using Common.DataObject;
using Common.MessageTypes;
using CommunityToolkit.Mvvm.Messaging;
using DatabaseManager;
using DataObject;
using eBayAPIManager.ebaySvc;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Settings, the customer's values kept as settings, and seller accounts, on the stand-in.
    /// </summary>
    [Collection("Database")]
    public class SettingsAndAccountsTests
    {
        /// <summary>
        /// Shared with the other tests in the "Database" collection, so the settings names here
        /// carry their own prefix.
        /// </summary>
        private readonly SQLServerDatabaseManagerType db;

        public SettingsAndAccountsTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
        }

        [Fact]
        public void SettingsAreSavedReadFoundByPrefixAndDeleted()
        {
            // Saving the same name twice overwrites the value, so only "2" is read back.
            db.SaveSettings("SetTest.A", "1");
            db.SaveSettings("SetTest.A", "2");
            // SetTest.B is stored under site US only, so the read without a site two lines below
            // returns "".
            db.SaveSettings("SetTest.B", "3", "US");
            db.SaveSettings(new SettingsDOType { SettingName = SettingNameEnum.SitesConfigured, SettingValue = "UK", SiteID = SiteCodeType.UK });

            Assert.Equal("2", db.GetSettingValue("SetTest.A"));
            Assert.Equal("3", db.GetSettingValue("SetTest.B", SiteCodeType.US));
            Assert.Equal("", db.GetSettingValue("SetTest.B"));
            Assert.Equal("UK", db.GetSettingValue(SettingNameEnum.SitesConfigured, SiteCodeType.UK));
            // Each prefix lookup finds exactly one row, so the lookup without a site does not also
            // return the US row, and the US lookup does not return the row without a site.
            Assert.Single(db.GetSettingValueForSettingNameStartingWith("SetTest.%").Rows);
            Assert.Single(db.GetSettingValueForSettingNameStartingWith("SetTest.%", SiteCodeType.US).Rows);
            // Edits the row in a DataTable and writes it back; UpdateUsingDataTable returns 1 for
            // the one changed row.
            DataTable changed = db.ExecuteSelectSQL("SELECT * FROM Settings WHERE SettingName = 'SetTest.A'");
            changed.Rows[0]["SettingValue"] = "4";
            Assert.Equal(1, db.UpdateUsingDataTable("Settings", changed));
            Assert.Equal("4", db.GetSettingValue("SetTest.A"));

            db.DeleteSetting("SetTest.A");
            db.DeleteSetting("SetTest.B", SiteCodeType.US);
            Assert.Equal("", db.GetSettingValue("SetTest.A"));
            Assert.Equal("", db.GetSettingValue("SetTest.B", SiteCodeType.US));
        }

        [Fact]
        public void ConfiguredErrorReportAndStoreFlagsAreReadFromSettings()
        {
            // IsConfigured is removed first, so the false case does not depend on what earlier
            // tests stored.
            db.DeleteSetting(SettingNameEnum.IsConfigured.ToString());
            Assert.False(db.IsSystemSuccessfullyConfigured());
            db.SaveSettings(SettingNameEnum.IsConfigured.ToString(), "True");
            Assert.True(db.IsSystemSuccessfullyConfigured());

            db.SaveSettings(SettingNameEnum.SendErrorReportsToCS.ToString(), SendErrorReportsToCSEnum.eDoNotSend.ToString());
            Assert.Equal(SendErrorReportsToCSEnum.eDoNotSend, db.GetSendErrorReportsToCSOption());
            // A value that is not a member of the enum makes the getter throw ArgumentException;
            // once the setting is removed, it returns Unknown instead.
            db.SaveSettings(SettingNameEnum.SendErrorReportsToCS.ToString(), "never");
            Assert.Throws<ArgumentException>(() => db.GetSendErrorReportsToCSOption());
            db.DeleteSetting(SettingNameEnum.SendErrorReportsToCS.ToString());
            Assert.Equal(SendErrorReportsToCSEnum.Unknown, db.GetSendErrorReportsToCSOption());

            // Storing "yes" under the webhook setting is enough for HasShopifyStore, and one
            // EtsyUsers row is enough for HasEtsyStore.
            db.SaveSettings(SettingNameEnum.ShopifyWebhookSecretRegistered.ToString(), "yes");
            Assert.True(db.HasShopifyStore());
            db.ExecuteSQL("INSERT INTO EtsyUsers (user_id, login_name, creation_tsz) VALUES (4711, 'etsy-test', 0)");
            Assert.True(db.HasEtsyStore());
        }

        [Fact]
        public void CustomerAndPackageValuesAreSavedAndReadAsTheyAre()
        {
            // Stores the customer ID 42, the package codes, a billing start date of 2024-01-02 and
            // a trial flag of true in one call.
            db.SaveCustomerIdAndPackageCode(42, "main-user", "PKG", "TW", "FB", true, false, "Gold", "BasedOnNumberOfActiveListings", 7, "SITES", "ACCS", new DateTime(2024, 1, 2), "LISTINGS", true);

            Assert.Equal(42, db.GetCustomerId());
            Assert.Equal("main-user", db.GetCustomerUserId());
            Assert.Equal(new[] { "PKG", "TW", "FB", "SITES", "ACCS", "LISTINGS" }, new[] { db.GetPackageCode(), db.GetTwPackageCode(), db.GetFbPackageCode(), db.GetMaxNbrOfSitesAllowed(), db.GetMaxNbrOfeBayAccsAllowed(), db.GetMaxNbrOfListingsPackageCode() });
            // The billing start date is stored as its tick count written out as a string.
            Assert.Equal(new DateTime(2024, 1, 2).Ticks.ToString(), db.GetSettingValue(SettingNameEnum.BILLING_START_DATE));
            Assert.Equal("True", db.GetSettingValue(SettingNameEnum.IN_TRIAL_PERIOD));
            // the level and the subscriptions are kept as the code's own tokens, not as names
            Assert.NotEqual("Gold", db.GetSubscriptionLevel());
            Assert.NotEqual(db.GetNoLogoPackageCode(), db.GetDataExportPackageCode());

            // A CustomerID that does not parse as a number reads back as 0.
            db.SaveSettings(SettingNameEnum.CustomerID.ToString(), "not a number");
            Assert.Equal(0, db.GetCustomerId());

            db.SaveSettings(SettingNameEnum.SitesConfigured.ToString(), "US,eBayMotors,UK");
            Assert.Equal(new[] { "US", "eBayMotors", "UK" }, db.GetSitesConfigured(false));
            // Passing true leaves eBayMotors out of the configured sites.
            Assert.Equal(new[] { "US", "UK" }, db.GetSitesConfigured(true));
        }

        /// <summary>
        /// UserIDChangedSpecified follows the changed flag, so only a renamed user sends
        /// UserIDChanged.
        /// </summary>
        private static GetUserResponseType User(string userID, bool changed = false)
        {
            return new GetUserResponseType
            {
                User = new UserType
                {
                    UserID = userID, UserIDChanged = changed, UserIDChangedSpecified = changed, Site = SiteCodeType.US, Email = userID + "@example.com",
                }
            };
        }

        [Fact]
        public void SellerAccountsAreSavedFollowedAcrossRenamesAndUpdated()
        {
            DateTime later = new DateTime(2099, 1, 1);
            // Dates far in the future keep the tokens unexpired; the access token expires one day
            // before the refresh token.
            Assert.True(db.SaveSellerAccount(out _, "AccOne", true, "token1", later.AddDays(-1), "refresh1", later, User("AccOne"), null, null));
            // AccTwo was renamed to AccThree: both rows are kept, the old one pointing at the new
            Assert.True(db.SaveSellerAccount(out _, "AccTwo", true, "token2", later, "refresh2", later, User("AccThree", true), null, null));

            DataTable all = db.GetAllSellerAccounts();
            // User IDs are stored in lower case, so "AccOne" becomes "accone".
            Assert.Contains(all.Rows.Cast<DataRow>(), r => (string)r["UserID"] == "accone");
            Assert.Equal("AccThree", db.GetSellerAccountByeBayUserID("AccTwo").Rows[0]["NewUserID"]);
            // The lookup ignores case, and a user with no row returns null.
            Assert.Equal("accthree", db.GetSellerAccountDataRow(null, "ACCTWO")["UserID"]);
            Assert.Null(db.GetSellerAccountDataRow(null, "nobody"));
            // Returns the old ID as it was passed, followed by the new ID it points to.
            Assert.Equal(new[] { "acctwo", "AccThree" }, db.GetAllSellerAccountsOldOrNew("acctwo"));
            Assert.Equal("AccThree", db.GetDefaultSellerAccount().Rows[0]["UserID"]);
            Assert.True(db.DoesAtLeastOneSellerAccountExist());

            var preferences = new GetUserPreferencesResponseType
            {
                SellerProfilePreferences = new SellerProfilePreferencesType { SellerProfileOptedIn = true, SellerProfileOptedInSpecified = true },
                OutOfStockControlPreference = true, OutOfStockControlPreferenceSpecified = true,
            };
            // Applies the seller profile and out-of-stock preferences to AccOne's row.
            Assert.True(db.UpdateSellerAccount(out _, "AccOne", preferences));
            DataRow accOne = db.GetSellerAccountByeBayUserID("AccOne").Rows[0];
            Assert.True((bool)accOne["SellerProfileOptedIn"]);
            Assert.True((bool)accOne["OutOfStockControlPreference"]);

            // An unknown user fails with an unsuccessful response, and null preferences also make
            // the update return false.
            Assert.False(db.UpdateSellerAccount(out MySqlResponseType missing, "nobody", preferences));
            Assert.False(missing.IsSuccessful());
            Assert.False(db.UpdateSellerAccount(out _, "AccOne", null));
        }

        [Fact]
        public void ARefreshedAccessTokenIsSavedWhenTheMessageArrives()
        {
            DateTime later = new DateTime(2098, 1, 1);
            db.SaveSellerAccount(out _, "AccToken", true, "old", later, "oldRefresh", later, User("AccToken"), null, null);
            var account = new eBaySellerAccountDO { eBayUserId = "AccToken", AccessToken = "new", AccessTokenExpiresAt = later.AddHours(2), RefreshToken = "newRefresh", RefreshTokenExpiresAt = later.AddDays(1) };

            // With IsAccessTokenRefreshed left false, the message leaves the stored token
            // unchanged.
            WeakReferenceMessenger.Default.Send(new AccessTokenUpdatedMessage(account));
            Assert.Equal("old", db.GetSellerAccountByeBayUserID("AccToken").Rows[0]["eBayAuthToken"]);

            account.IsAccessTokenRefreshed = true;
            // Once the flag is set, the tokens and the access token expiry are stored, and the
            // flag on the object is reset to false afterwards.
            WeakReferenceMessenger.Default.Send(new AccessTokenUpdatedMessage(account));
            DataRow row = db.GetSellerAccountByeBayUserID("AccToken").Rows[0];
            Assert.Equal("new", row["eBayAuthToken"]);
            Assert.Equal("newRefresh", row["RefreshToken"]);
            Assert.Equal(later.AddHours(2), row["HardExpirationTime"]);
            Assert.False(account.IsAccessTokenRefreshed);
        }
    }
}
