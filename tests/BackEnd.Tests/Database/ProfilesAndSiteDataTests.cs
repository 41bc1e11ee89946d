/*
 * Checks that the SQL Server database manager stores and reads back seller business policies
 * (payment, shipping and return), shipping discounts and per-site eBay reference data: details,
 * categories, features, specifics, charities, compatibility data, description templates, store
 * categories and suppliers. Each test writes through a save method and then asserts on the
 * DataTables or lists from the matching getters, so both directions are checked together. Where no
 * save method fills a table, the Sql and AddActiveListing helpers insert rows directly. The
 * constructor stores the seller account first, and xUnit runs the classes of the "Database"
 * collection one at a time against the fixture's shared database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DatabaseManager;
using DataObject;
using eBayAPIManager.ebaySvc;
using eBayAPIManager.SellerProfilesManagementService;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Business policy profiles and the eBay site data, on the stand-in.
    /// </summary>
    [Collection("Database")]
    public class ProfilesAndSiteDataTests
    {
        /// <summary>
        /// The eBay user the profiles and store categories are saved under; the constructor stores
        /// it as the account's UserID, which the ProfileNameEx assertion expects to find as
        /// eBayUserID.
        /// </summary>
        private const string Seller = "PS";
        private const SiteCodeType US = SiteCodeType.US, AU = SiteCodeType.Australia;
        /// <summary>
        /// Taken from the collection fixture, so every test in the collection works on the same
        /// database.
        /// </summary>
        private readonly SQLServerDatabaseManagerType db;

        /// <summary>
        /// xUnit builds a new instance for each test, so the seller account is saved again before
        /// every test; the save's result is discarded.
        /// </summary>
        public ProfilesAndSiteDataTests(DatabaseFixture fixture)
        {
            db = fixture.Db;
            // profiles are listed only for the accounts that are stored
            db.SaveSellerAccount(out _, Seller, true, "t", null, "r", null, new GetUserResponseType { User = new UserType { UserID = Seller, Site = US } }, null, null);
        }

        /// <summary>
        /// Reads one column from every row in the order the query returned them. Convert.ToString
        /// turns DBNull into an empty string, which is why NULL columns appear as "" in the
        /// assertions.
        /// </summary>
        private static string[] Col(DataTable dt, string name) => dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[name])).ToArray();

        /// <summary>
        /// Only the first name is marked default: Groups("ALL", "MOTORS") makes ALL the default and
        /// MOTORS not; Groups() gives an empty array, that is, a profile with no groups.
        /// </summary>
        private static CategoryGroup[] Groups(params string[] names) => names.Select((n, i) => new CategoryGroup { name = n, @default = i == 0 }).ToArray();

        private void Sql(string sql, params object[] values)
        {
            var parameters = db.GetDbParameters(values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                // A null parameter value is not sent as SQL NULL by ADO.NET, so null is mapped to
                // DBNull.Value.
                parameters[i].Value = values[i] ?? DBNull.Value;
            }
            db.ExecuteSQL(sql, parameters);
        }

        // an active listing, its other NOT NULL columns at their type's default
        private long AddActiveListing(string column, long value)
        {
            var dt = new DataTable();
            using (var conn = (SqlConnection)db.GetConnection())
            {
                // The WHERE 1 = 0 query loads column types, nullability and identity flags with no
                // rows, so the new row matches the live table.
                new SqlDataAdapter("SELECT * FROM Listing WHERE 1 = 0", conn).FillSchema(dt, SchemaType.Source);
            }
            DataRow row = dt.NewRow();
            // FillSchema marks the identity key read-only; clearing it lets the generated key be
            // set on the added row, which the return value reads.
            dt.Columns["ListingID"].ReadOnly = false;
            // Every non-nullable column that the database does not generate gets a value, so the
            // insert meets the NOT NULL rules.
            foreach (DataColumn c in dt.Columns.Cast<DataColumn>().Where(c => !c.AllowDBNull && !c.AutoIncrement && !c.ReadOnly))
            {
                // Activator.CreateInstance cannot build a string, which has no parameterless
                // constructor, so strings get "x"; other types get 0, false or their default.
                row[c] = c.DataType == typeof(string) ? (object)"x" : Activator.CreateInstance(c.DataType);
            }
            // Twelve characters of a fresh GUID give each call a different eBayItemID.
            row["eBayItemID"] = Guid.NewGuid().ToString("N").Substring(0, 12);
            row["ListingStatus"] = column == "Ended" ? "Ended" : "Active";
            row["StartTime"] = DateTime.UtcNow.AddDays(-1);
            // For "Ended", the payment profile column is set, e.g. AddActiveListing("Ended", 9001)
            // gives an ended listing on profile 9001.
            row[column == "Ended" ? "WLPaymentProfileID" : column] = value;
            dt.Rows.Add(row);
            // Asserted so that a failed insert stops the test before the key is read.
            Assert.True(db.SaveChanges(dt, "Listing", "ListingID"));
            return Convert.ToInt64(row["ListingID"]);
        }

        [Fact]
        public void PaymentProfilesAreSavedReadAndTheOthersDeleted()
        {
            var pay1 = new PaymentProfile { profileId = 11, profileName = "Pay B", categoryGroups = Groups("ALL", "MOTORS"), paymentInfo = new PaymentInfo { acceptedPaymentMethod = new[] { "PayPal", "Card" } } };
            var pay2 = new PaymentProfile { profileId = 12, profileName = "Pay A", categoryGroups = Groups() };
            // Saved under eBayMotors but read under US below, so the test expects the two site
            // codes to share stored profiles.
            Assert.True(db.SavePaymentProfiles(out _, SiteCodeType.eBayMotors, Seller, new[] { pay1, pay2 }, true));

            // Expected in name order, although Pay B was saved first.
            Assert.Equal(new[] { "Pay A", "Pay B" }, Col(db.GetAllPaymentProfiles(US, Seller), "ProfileName"));
            DataRow row = db.GetPaymentProfileByID(US, 11, Seller).Rows[0];
            // Group names are joined in the order given, the default name is the group flagged by
            // Groups, and payment methods are joined by commas without spaces.
            Assert.Equal(new[] { "ALL,MOTORS", "ALL", "PayPal,Card" }, new[] { row["CategoryGroupNamesAsCSV"], row["DefaultCategoryGroupName"], row["AcceptedPaymentMethodsAsCSV"] });
            Assert.Single(db.GetPaymentProfileByWLID(US, Convert.ToInt64(row["WLProfileID"]), Seller).Rows);
            Assert.Single(db.GetPaymentProfileByName(SiteCodeType.eBayMotors, "Pay A", Seller).Rows);
            // The true argument asks for ProfileNameEx, which appends site, user and id to the
            // name; index 1 is Pay B because of the name ordering.
            Assert.StartsWith("Pay B [Site: US, eBayUserID: PS, ID: ", Col(db.GetAllPaymentProfiles(US, Seller, true), "ProfileNameEx")[1]);

            // With the last argument true, saving only pay1 leaves profile 11 as the only stored
            // payment profile, as the next line checks.
            Assert.True(db.SavePaymentProfiles(out _, US, Seller, new[] { pay1 }, true));
            Assert.Equal(new[] { 11L }, db.GetAllProfileIDs(ProfileType.PAYMENT, US, Seller));
        }

        [Fact]
        public void ShippingServicesProfilesAndDiscountProfilesAreSavedAndRead()
        {
            // Service 1 is domestic with a 1 to 3 day range; service 2 is international.
            Assert.True(db.SaveeBayShippingServices(out _, US, new[]
            {
                new ShippingServiceDetailsType { ShippingServiceID = 1, ShippingService = "Fast", Description = "F", ShippingTimeMin = 1, ShippingTimeMinSpecified = true, ShippingTimeMax = 3, ShippingTimeMaxSpecified = true, ValidForSellingFlow = true, ValidForSellingFlowSpecified = true },
                new ShippingServiceDetailsType { ShippingServiceID = 2, ShippingService = "Far", InternationalService = true, InternationalServiceSpecified = true, ValidForSellingFlow = true, ValidForSellingFlowSpecified = true },
            }));
            // Only the domestic service is listed, formatted as description, day range in brackets
            // and the service code in square brackets.
            Assert.Equal(new[] { "F (1 to 3 business days) [Fast]" }, Col(db.GetDomesticShippingServices(US), "DescriptionEx"));
            Assert.Equal(new[] { "Far" }, Col(db.GetInternationalShippingServices(US), "ShippingService"));
            // An unknown service name gives an empty string rather than null.
            Assert.Equal(new[] { "F", "" }, new[] { db.GetShippingServiceDescription("Fast"), db.GetShippingServiceDescription("None") });
            // A null list is accepted; the stored services stay, since the description "F" is
            // still found further down.
            Assert.True(db.SaveeBayShippingServices(out _, US, null));

            var domestic = new ShippingPolicyInfoService { shippingService = "Fast", sortOrderId = 1, shippingServiceCost = new Amount { Value = 4.5 } };
            var info = new ShippingPolicyInfo { shippingPolicyCurrency = "USD", domesticShippingPolicyInfoService = new[] { domestic }, intlShippingPolicyInfoService = new[] { new ShippingPolicyInfoService { shippingService = "Far" } } };
            var ship = new ShippingPolicyProfile { profileId = 21, profileName = "Ship", categoryGroups = Groups("ALL"), shippingPolicyInfo = info };
            var other = new ShippingPolicyProfile { profileId = 22, profileName = "Other", categoryGroups = Groups(), shippingPolicyInfo = new ShippingPolicyInfo { shippingPolicyCurrency = "USD" } };
            Assert.True(db.SaveShippingProfiles(out _, US, Seller, new[] { ship, other }));

            // Profiles are read for one currency and come back ordered by name.
            Assert.Equal(new[] { "Other", "Ship" }, Col(db.GetAllShippingProfiles(US, Seller, "USD"), "ProfileName"));
            long wlID = Convert.ToInt64(db.GetShippingProfileByID(US, 21, Seller).Rows[0]["WLProfileID"]);
            Assert.Single(db.GetShippingProfileByWLID(US, wlID, Seller).Rows);
            Assert.Single(db.GetShippingProfileByName(US, "Ship", Seller).Rows);
            // Domestic services are found by the profile's WLProfileID and carry the description
            // of the service saved earlier, hence "F".
            DataRow service = db.GetAllDomesticShippingPolicyInfoService(Seller, US, wlID).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "F", 4.5 }, new object[] { service["ShippingServiceDescription"], Convert.ToDouble(service["ShippingServiceCost"]) });
            Assert.Equal(new[] { "Far" }, Col(db.GetAllInternationalShippingPolicyInfoService(Seller, US, wlID), "ShippingService"));

            // a profile sent without its policy info is removed
            other.shippingPolicyInfo = null;
            Assert.True(db.SaveShippingProfiles(out _, US, Seller, new[] { ship, other }, false));
            Assert.Empty(db.GetShippingProfileByID(US, 22, Seller).Rows);

            // Builds discount profiles named "D" followed by their id.
            DiscountProfileType[] Discounts(params string[] ids) => ids.Select(id => new DiscountProfileType { DiscountProfileID = id, DiscountProfileName = "D" + id }).ToArray();
            // Flat and calculated discounts both use id "1", and the test expects a row for each,
            // so D1 appears twice in the sorted names.
            db.SaveShippingDiscountProfiles(Seller, US, new GetShippingDiscountProfilesResponseType
            {
                FlatShippingDiscount = new FlatShippingDiscountType { DiscountName = DiscountNameCodeType.EachAdditionalAmount, DiscountProfile = Discounts("1", "2") },
                CalculatedShippingDiscount = new CalculatedShippingDiscountType { DiscountName = DiscountNameCodeType.IndividualItemWeight, DiscountProfile = Discounts("1") },
            });
            Assert.Equal(new[] { "D1", "D1", "D2" }, Col(db.GetAllShippingDiscountProfilesForUser(Seller, US), "DiscountProfileName").OrderBy(n => n));
        }

        [Fact]
        public void ReturnPolicyProfilesAreSavedAndRead()
        {
            // holidayReturns is a string; "true" is expected to read back as the boolean true.
            var holiday = new ReturnPolicyProfile { profileId = 31, profileName = "Ret B", categoryGroups = Groups("ALL"), returnPolicyInfo = new ReturnPolicyInfo { returnsAcceptedOption = "ReturnsAccepted", holidayReturns = "true" } };
            // A value that is not a flag is expected to be stored as false rather than failing the
            // save.
            var plain = new ReturnPolicyProfile { profileId = 32, profileName = "Ret A", categoryGroups = Groups(), returnPolicyInfo = new ReturnPolicyInfo { holidayReturns = "not a flag" } };
            Assert.True(db.SaveReturnPolicyProfiles(out _, US, Seller, new[] { holiday, plain }));

            Assert.Equal(new[] { "Ret A", "Ret B" }, Col(db.GetAllReturnPolicyProfiles(US, Seller), "ProfileName"));
            // Read through eBayMotors although saved under US.
            DataRow row = db.GetReturnPolicyProfileByID(SiteCodeType.eBayMotors, 31, Seller).Rows[0];
            Assert.Equal(new object[] { "ReturnsAccepted", true }, new[] { row["ReturnsAcceptedOption"], row["ExtendedHolidayReturns"] });
            Assert.False((bool)db.GetReturnPolicyProfileByName(US, "Ret A", Seller).Rows[0]["ExtendedHolidayReturns"]);
            Assert.Single(db.GetReturnPolicyProfileByWLID(US, Convert.ToInt64(row["WLProfileID"]), Seller).Rows);
        }

        [Fact]
        public void ActiveListingsAreCountedPerProfile()
        {
            // Two active listings and one ended listing use payment profile 9001; shipping 9002
            // and return 9003 get one each.
            AddActiveListing("WLPaymentProfileID", 9001);
            AddActiveListing("WLPaymentProfileID", 9001);
            AddActiveListing("Ended", 9001);
            AddActiveListing("WLShippingProfileID", 9002);
            AddActiveListing("WLReturnProfileID", 9003);

            // The ended listing is left out, so profile 9001 counts 2, not 3.
            Assert.Equal(2, db.GetCountOfActiveListingForEachPaymentProfile()[9001]);
            Assert.Equal(1, db.GetCountOfActiveListingForEachShippingProfile()[9002]);
            Assert.Equal(1, db.GetCountOfActiveListingForEachReturnProfile()[9003]);
        }

        private static eBayDetailsDOType Detail(string type, string id, string description, string extraInfo) =>
            new eBayDetailsDOType { DetailType = type, DetailID = id, Description = description, ExtraInfo = extraInfo, UpdateTime = DateTime.UtcNow };

        [Fact]
        public void EBayDetailsGiveCountriesShipToAndExcludedLocations()
        {
            // Exclude-location ExtraInfo holds Location and Region pairs separated by ";|;", with
            // Region naming the parent: Germany and France sit in Europe, and Europe sits in
            // Worldwide.
            db.SaveeBayDetails(SiteCodeType.UK, new List<eBayDetailsDOType>
            {
                Detail("Country", "US", "United States", "US"), Detail("Country", "DE", "Germany", "DE"), Detail("ShippingLocation", "Worldwide", "Worldwide", null),
                Detail("ExcludeShippingLocation", "DE", "Germany", "Location=DE;|;Region=Europe"), Detail("ExcludeShippingLocation", "FR", "France", "Location=FR;|;Region=Europe"),
                Detail("ExcludeShippingLocation", "Europe", "Europe", "Location=Europe;|;Region=Worldwide"),
            });

            Assert.Equal(6, db.GeteBayDetailsForSite(out _, SiteCodeType.UK).Rows.Count);
            // Countries are expected in description order, each with the description as Name and
            // the id as Value.
            Assert.Equal(new[] { "Germany=DE", "United States=US" }, db.GetListOfCountries(SiteCodeType.UK).Select(c => c.Name + "=" + c.Value));
            Assert.Equal(new[] { "Worldwide" }, Col(db.GetAvailableShipToLocations(SiteCodeType.UK), "DetailID"));
            // Worldwide is not saved as an exclude location itself, yet it is expected as the
            // single root because Europe names it as its region.
            var world = db.GetExcludeShippingLocationDetails(SiteCodeType.UK).Single();
            Assert.Equal("Worldwide", world.Id);
            // Europe is Worldwide's only child, and its children come in name order.
            Assert.Equal(new[] { "France", "Germany" }, world.Children.Single().Children.Select(c => c.Name));

            // a save keeps only the details it is given
            db.SaveeBayDetails(SiteCodeType.UK, new List<eBayDetailsDOType> { Detail("Country", "DE", "Deutschland", "DE") });
            Assert.Equal(new[] { "Deutschland" }, Col(db.GeteBayDetailsForSite(out _, SiteCodeType.UK), "Description"));
        }

        [Fact]
        public void SitePropertiesDurationsAndReturnPoliciesAreSavedAndRead()
        {
            db.SaveSiteProperties(out _, new SitePropertiesDOType { SiteCode = US, LatestCategoryVersion = "117" });
            // A site with no saved properties gives "-1" as its category version.
            Assert.Equal(new[] { "117", "-1" }, new[] { db.GetCategoriesVersion(out _, US), db.GetCategoriesVersion(out _, SiteCodeType.Austria) });

            var durations = new ListingDurationDefinitionsType { ListingDuration = new[]
            {
                new ListingDurationDefinitionType { durationSetID = 1, Duration = new[] { "Days_7", "GTC" } }, new ListingDurationDefinitionType { durationSetID = 2, Duration = new[] { "Days_1" } },
            } };
            // Two duration sets are saved; reads are keyed by durationSetID.
            Assert.True(db.SaveListingDurations(US, new GetCategoryFeaturesResponseType { FeatureDefinitions = new FeatureDefinitionsType { ListingDurations = durations } }).IsSuccessful());
            Assert.Equal(new[] { "Days_7", "GTC" }, Col(db.GetListingDurations(US, 1), "Duration").OrderBy(d => d));

            var refunds = new[] { new RefundDetailsType { RefundOption = "MoneyBack" }, new RefundDetailsType { RefundOption = "Exchange" } };
            Assert.True(db.SaveeBayReturnPolicies(out _, US, new ReturnPolicyDetailsType { Refund = refunds, EAN = true, EANSpecified = true }));
            DataRow row = db.GetReturnPolicyForSite(US).Rows[0];
            // Refund options are joined with a trailing comma; a Description that was never given
            // stays NULL rather than empty.
            Assert.Equal(new object[] { "MoneyBack,Exchange,", true, DBNull.Value }, new[] { row["RefundDetails"], row["EAN"], row["Description"] });
            // Null return policy details are accepted and reported as success.
            Assert.True(db.SaveeBayReturnPolicies(out _, US, null));
        }

        [Fact]
        public void CategoriesGiveTheirPathConditionsAndLatestMapping()
        {
            // nothing in the code writes eBayCategories; these feature rows hold only their condition values
            foreach (var (id, name, parent, leaf) in new[] { ("1", "Motors", "1", false), ("2", "Cars", "1", false), ("3", "Sedans", "2", true), ("4", "Boats", "1", true) })
            {
                // A category whose parent id equals its own id, here Motors, is a root.
                Sql("INSERT INTO eBayCategories (SiteID, CategoryID, CategoryName, CategoryParentID, LeafCategory) VALUES (@p1, @p2, @p3, @p4, @p5)", "Australia", id, name, parent, leaf);
            }
            // Only Motors holds condition values; Cars and Sedans have feature rows with NULL
            // values.
            foreach (var (id, values) in new[] { ("1", "Other=x||IDsAndNames=1000,New;|;3000,Used"), ("2", null), ("3", null) })
            {
                Sql("INSERT INTO eBayCategoryFeatures (SiteID, CategoryID, ConditionValues) VALUES (@p1, @p2, @p3)", "Australia", id, values);
            }

            // Only leaf categories are listed, each named by its full path joined with " -> ".
            Assert.Equal(new[] { "Motors -> Cars -> Sedans", "Motors -> Boats" }, Col(db.GetCategories(AU), "CategoryName"));
            // The path uses the separator given; an unknown id such as 99 gives an empty string.
            Assert.Equal(new[] { "Motors > Cars > Sedans", "" }, new[] { db.GetCategoryPathFromRoot(AU, 3, " > "), db.GetCategoryPathFromRoot(AU, 99, " > ") });
            // Sedans has no values of its own, so the lookup climbs Sedans to Cars to Motors and
            // parses the IDsAndNames part into "name [id]" items; the Other part is not listed.
            Assert.Equal(new[] { "New [1000]", "Used [3000]" }, db.GetConditionValues(AU, "3").Select(c => c.Name));
            // Boats has no feature row at all, and null is expected even though its parent Motors
            // has values.
            Assert.Null(db.GetConditionValues(AU, "4"));
            Assert.Null(db.GetConditionValues(AU, " "));

            var mappings = new[] { ("100", "200"), ("200", "300") }.Select(m => new eBayCategoryMappingsDOType { OldCategoryID = m.Item1, NewCategoryID = m.Item2 }).ToList();
            Assert.True(db.SaveCategoryMappings(AU, mappings).IsSuccessful());
            // Mappings are followed as a chain, 100 to 200 to 300; an unmapped id comes back
            // unchanged.
            Assert.Equal(new[] { "300", "5" }, new[] { db.GetLatestMappedCategory(AU, "100"), db.GetLatestMappedCategory(AU, "5") });
        }

        [Fact]
        public void CategoryFeaturesAreSavedForTheSiteDefaultsAndEachCategory()
        {
            // Each "id,name" string becomes one condition with its ID marked as specified.
            ConditionValuesType Conditions(params string[] idsAndNames) => new ConditionValuesType
            {
                Condition = idsAndNames.Select(c => c.Split(',')).Select(c => new ConditionType { ID = int.Parse(c[0]), IDSpecified = true, DisplayName = c[1] }).ToArray(),
            };
            var response = new GetCategoryFeaturesResponseType
            {
                SiteDefaults = new SiteDefaultsType { ConditionValues = Conditions("1000,New"), VariationsEnabled = true, VariationsEnabledSpecified = true },
                Category = new[]
                {
                    new CategoryFeatureType { CategoryID = "10", ConditionValues = Conditions("1000,New", "3000,Used") },
                    new CategoryFeatureType { CategoryID = "11", VariationsEnabled = false, VariationsEnabledSpecified = true },
                },
            };
            Assert.True(db.SaveCategoryFeatures(SiteCodeType.Germany, response).IsSuccessful());

            // The site defaults are stored and read under category "0".
            Assert.Equal(new[] { "New [1000]" }, db.GetConditionValues(SiteCodeType.Germany, "0").Select(c => c.Name));
            Assert.Equal(new[] { "New [1000]", "Used [3000]" }, db.GetConditionValues(SiteCodeType.Germany, "10").Select(c => c.Name));
            DataTable features = db.ExecuteSelectSQL("SELECT * FROM eBayCategoryFeatures WHERE SiteID = 'Germany' ORDER BY CategoryID");
            // Rows come in CategoryID order 0, 10, 11; category 10 never set VariationsEnabled, so
            // its column is NULL and reads as "".
            Assert.Equal(new[] { "True", "", "False" }, Col(features, "VariationsEnabled"));
        }

        [Fact]
        public void CategorySpecificsNamesAndValuesAreSavedAndRead()
        {
            // the caller fills the tables that the two reads give, with an IsDeleted column
            DataTable names = db.GetCategorySpecificsNames(out _, US, "3");
            DataTable values = db.GetCategorySpecificsValues(out _, US, "3", null);
            names.Columns.Add("IsDeleted", typeof(bool));
            values.Columns.Add("IsDeleted", typeof(bool));
            // Positional Rows.Add relies on the read returning SiteID, CategoryID and Name as its
            // first columns, with IsDeleted appended after them.
            names.Rows.Add("US", "3", "Make", false);
            names.Rows.Add("US", "3", "Model", false);
            foreach (var (name, value, parent) in new[] { ("Make", "Ford", (string)null), ("Model", "Focus", "Ford"), ("Model", "Fiesta", "Ford") })
            {
                DataRow row = values.NewRow();
                row["SiteID"] = "US"; row["CategoryID"] = "3"; row["Name"] = name; row["Value"] = value; row["IsDeleted"] = false;
                // Make is top-level; Focus and Fiesta are children of Make = Ford.
                row["ParentName"] = parent == null ? (object)DBNull.Value : "Make";
                row["ParentValue"] = (object)parent ?? DBNull.Value;
                values.Rows.Add(row);
            }
            Assert.True(db.SaveCategorySpecifics(out _, names, values));

            Assert.Equal(new[] { "Make", "Model" }, Col(db.GetCategorySpecificsNames(out _, US, "3"), "Name"));
            // Values are read for one name and come back ordered by value.
            Assert.Equal(new[] { "Fiesta", "Focus" }, Col(db.GetCategorySpecificsValues(out _, US, "3", "Model"), "Value"));
            // Child values are found through their parent name and value.
            Assert.Equal(new[] { "Fiesta", "Focus" }, Col(db.GetChildCISValues(US, "3", "Make", "Ford"), "Value"));
        }

        [Fact]
        public void CharitiesAreSavedAndReadForTheSite()
        {
            // C2 leaves PopularityIndex unset.
            var charities = new List<eBayCharityDOType> { new eBayCharityDOType { CharityID = "C1", Name = "Zoo Friends", PopularityIndex = 2 }, new eBayCharityDOType { CharityID = "C2", Name = "Aid" } };
            Assert.True(db.SaveCharities(out _, US, charities));
            // Read through eBayMotors, in name order.
            Assert.Equal(new[] { "Aid", "Zoo Friends" }, Col(db.GetAllCharityIDsAndNamesForSite(SiteCodeType.eBayMotors), "Name"));
        }

        [Fact]
        public void CompatibilitySearchDataIsSavedAndLookedUp()
        {
            Assert.True(db.SaveeBayCompatibilitySearchDataVersion(out _, US, "Car", "n1", "v1"));
            // The stored name and version come back as a two-element array; an unknown vehicle
            // type gives null.
            Assert.Equal(new[] { "n1", "v1" }, db.GetCompatibilitiesDataVersion(US, "Car"));
            Assert.Null(db.GetCompatibilitiesDataVersion(US, "Truck"));

            var names = new[] { ("Make", 2), ("Year", 1) }.Select(n => new eBayCompatibilitySearchNamesDOType { Name = n.Item1, DisplayName = n.Item1, DisplaySequence = n.Item2 }).ToList();
            Assert.True(db.SaveeBayCompatibilitySearchNames(out _, US, "Car", names));
            // Names are ordered by DisplaySequence, so Year (1) comes before Make (2).
            Assert.Equal(new[] { "Year", "Make" }, Col(db.GetCompatibilitySearchNames(US, "Car"), "Name"));

            // Each string holds Name=Value pairs joined by "||"; the assertions below expect the
            // positions to fill PropertyValue1 to PropertyValue5, so Make is PropertyValue2 and
            // Engine is PropertyValue5.
            Assert.True(db.SaveeBayCompatibilitySearchValues(out _, US, "Car", new List<string>
            {
                "Year=2010||Make=Ford||Model=Focus||Trim=SE||Engine=2.0L", "Year=2011||Make=Ford||Model=Focus||Trim=S||Engine=2.0L", "Year=2010||Make=Audi||Model=A4||Trim=Base||Engine=1.8L",
            }));
            Assert.Equal(new[] { "Audi", "Ford" }, db.GetAllMakes(US, "Car"));
            Assert.Equal(new[] { "Focus" }, db.GetAllModelsForMake(US, "Car", "Ford"));
            // Years are expected newest first.
            Assert.Equal(new[] { "2011", "2010" }, db.GetAllYearsForMakeAndModel(US, "Car", "Ford", "Focus"));
            Assert.Equal(2, db.GetAlleBayCompatibilitySearchValues(US, "Car", "Ford", "Focus", null).Rows.Count);
            // An empty model gives null rather than an empty table.
            Assert.Null(db.GetAlleBayCompatibilitySearchValues(US, "Car", "Ford", "", null));
            var filter = new Dictionary<string, List<string>> { ["PropertyValue2"] = new List<string> { "Ford" } };
            // The filter keeps rows where PropertyValue2 is Ford, and both Focus rows share the
            // engine, so one distinct value is left.
            Assert.Equal(new[] { "2.0L" }, db.GetDistincteBayCompatibilitySearchValuesForProperty(US, "Car", "PropertyValue5", filter));
            // every pair must carry a value
            Assert.Throws<IndexOutOfRangeException>(() => db.SaveeBayCompatibilitySearchValues(out _, US, "Car", new List<string> { "Year=2012||Trim=" }));
        }

        [Fact]
        public void CompatibilitySetsAreFoundAndDeletedWithTheirListingLink()
        {
            // Both sets point at listing-or-template id 77; only Set B is a template.
            foreach (var (name, isTemplate) in new[] { ("Set A", false), ("Set B", true) })
            {
                Sql("INSERT INTO CompatibilitySets (Name, IsTemplate, ListingOrTemplateId, CompatibleVehicleType, DateCreated) VALUES (@p1, @p2, 77, 'Car', @p3)", name, isTemplate, DateTime.UtcNow);
            }
            long csID = Convert.ToInt64(db.GetCompatibilitySetByName("Set A").Rows[0]["CSId"]);
            // Links a listing to Set A so the delete below can be seen to clear the link.
            long listingID = AddActiveListing("CSId", csID);

            Assert.Equal(new[] { "Set A", "Set B" }, Col(db.GetAllCompatibilitySets("Car"), "Name"));
            // With the template flag true, only Set B matches id 77.
            Assert.Equal(new[] { "Set B" }, Col(db.GetCompatibilitySetByListingId(true, 77), "Name"));

            // Deleting the non-template set for id 77 removes Set A and is expected to reset the
            // listing's CSId to 0.
            db.DeleteCompatibilitySetForId(false, 77);
            Assert.Empty(db.GetCompatibilitySetByName("Set A").Rows);
            Assert.Equal(0L, Convert.ToInt64(db.ExecuteSelectSQL("SELECT CSId FROM Listing WHERE ListingID = " + listingID).Rows[0][0]));
        }

        [Fact]
        public void DescriptionTemplatesAndGroupsAreSavedAndListed()
        {
            var response = new GetDescriptionTemplatesResponseType
            {
                ThemeGroup = new[] { new ThemeGroupType { GroupID = 1, GroupName = "Seasonal" }, new ThemeGroupType { GroupID = 2, GroupName = "Basic" } },
                DescriptionTemplate = new[]
                {
                    new DescriptionTemplateType { ID = 10, GroupID = 1, Name = "Snow", Type = DescriptionTemplateCodeType.Theme },
                    new DescriptionTemplateType { ID = 11, GroupID = 9, Name = "Plain", Type = DescriptionTemplateCodeType.Layout },
                },
            };
            Assert.True(db.SaveeBayDescTemplateGroups(out _, US, response));
            Assert.True(db.SaveeBayDescTemplates(out _, US, response));

            Assert.Equal(new[] { "Basic", "Seasonal" }, Col(db.GetAllDescTemplateGroups(US), "GroupName"));
            Assert.Equal(new[] { "Plain", "Snow" }, Col(db.GetAllDescTemplatesReturningBasicFieldsOnly(US), "Name"));
            // The summary is formatted as "[site] group -> template" and ordered by that text.
            Assert.Equal(new[] { "[US] NONE -> Plain", "[US] Seasonal -> Snow" }, Col(db.GetAllDescTemplatesSummary(), "Name"));
        }

        [Fact]
        public void StoreCategoriesAreSavedAsATreeAndListedByPath()
        {
            var children = new[] { new StoreCustomCategoryType { CategoryID = 2, Name = "Drills" }, new StoreCustomCategoryType { CategoryID = 3, Name = "Saws" } };
            var tools = new StoreCustomCategoryType { CategoryID = 1, Name = "Tools", Order = 1, OrderSpecified = true, ChildCategory = children };
            // Tools has two child categories; Garden has none.
            Assert.True(db.SaveStoreCategories(out _, Seller, new[] { tools, new StoreCustomCategoryType { CategoryID = 4, Name = "Garden" } }));

            // Child categories are named by their path joined with "/"; the names are sorted here
            // before comparing.
            Assert.Equal(new[] { "Garden", "Tools/Drills", "Tools/Saws" }, Col(db.GetStoreCategories(Seller), "Name").OrderBy(n => n));
            // Drills is stored with Tools as its parent.
            Assert.Equal("1", Convert.ToString(db.GetStoreCategoryByID(Seller, 2).Rows[0]["ParentCategoryID"]));
        }

        [Fact]
        public void SuppliersAreListedByNameAndFoundByID()
        {
            // Inserted out of name order, so the ordering check below has something to catch.
            Sql("INSERT INTO Suppliers (SupplierName) VALUES ('Zeta'), ('Alpha')");
            DataTable all = db.GetAllSuppliers();
            // Compares the list with a sorted copy of itself, so the check holds whatever other
            // suppliers the shared database already holds.
            Assert.Equal(Col(all, "SupplierName").OrderBy(n => n), Col(all, "SupplierName"));
            long id = Convert.ToInt64(all.Select("SupplierName = 'Zeta'")[0]["SupplierID"]);
            Assert.Equal("Zeta", db.GetSupplierByID(id).Rows[0]["SupplierName"]);
        }
    }
}
