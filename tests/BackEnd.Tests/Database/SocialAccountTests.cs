/*
 * Saves Twitter and Facebook account credentials and records which listings were sent from which
 * account. A repeat save under an account name replaces its tokens, and accounts come back sorted
 * by name. Sending the same listing twice from one account counts once in the monthly total and
 * sets the listing's Sent flag. The class also holds helpers other test classes use to add rows.
 */
using System;
using System.Data;
using System.Linq;
using DatabaseManager;
using Tweetinvi.Models;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// Twitter and Facebook accounts and the listings tweeted or posted from them.
    /// </summary>
    [Collection("Database")]
    public class SocialAccountTests
    {
        private readonly DatabaseFixture fixture;

        public SocialAccountTests(DatabaseFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Adds a row with the given values and every other required column at 0.
        /// </summary>
        internal static void AddRow(SQLServerDatabaseManagerType db, string table, params (string Column, object Value)[] values)
        {
            var given = values.Select(v => v.Column).ToList();
            // These are the table's columns that are NOT NULL, not identity and without a default,
            // minus those the caller gave; each gets a literal 0. For example, values (Title, x)
            // on a table also requiring Qty insert columns Title, Qty with values @p1, 0.
            var required = db.ExecuteSelectSQL("SELECT name FROM sys.columns WHERE object_id = OBJECT_ID('" + table + "') AND is_nullable = 0 AND is_identity = 0 AND default_object_id = 0")
                .Rows.Cast<DataRow>().Select(r => (string)r[0]).Where(c => !given.Contains(c)).ToList();
            // The value list refers to these as @p1 upward, in the order of values.
            var parameters = db.GetDbParameters(values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                parameters[i].Value = values[i].Value;
            }
            db.ExecuteSQL("INSERT INTO " + table + " (" + string.Join(", ", given.Concat(required)) + ") VALUES ("
                + string.Join(", ", values.Select((v, i) => "@p" + (i + 1)).Concat(required.Select(c => "0"))) + ")", parameters);
        }

        /// <summary>
        /// This creates a product titled title, then a listing for it whose title and eBayItemID
        /// are eBayItemID, with Site and eBayUserID set. It returns the ListingID.
        /// </summary>
        internal static long AddListing(SQLServerDatabaseManagerType db, string title, string site, string eBayUserID, string eBayItemID)
        {
            return TestRows.Listing(db, TestRows.Product(db, title), eBayItemID, "Site", site, "eBayUserID", eBayUserID);
        }

        /// <summary>
        /// Carries only the access token and secret that the tests save.
        /// </summary>
        private sealed class Credentials : ITwitterCredentials
        {
            public string AccessToken { get; set; }

            public string AccessTokenSecret { get; set; }
        }

        /// <summary>
        /// Reads one column of the listing and casts it to bool, so the column must hold a non-null
        /// bit.
        /// </summary>
        private bool Flag(long listingID, string column) => (bool)fixture.Db.ExecuteSelectSQL("SELECT " + column + " FROM Listing WHERE ListingID = " + listingID).Rows[0][0];

        [Fact]
        public void TwitterAccountsAndTweetedListingsAreKept()
        {
            var db = fixture.Db;
            long listingID = AddListing(db, "Tweeted", "US", "seller-tw", "910001");
            Assert.True(db.SaveTwitterCredentials("zeta", new Credentials { AccessToken = "t1", AccessTokenSecret = "s1" }));
            Assert.True(db.SaveTwitterCredentials("alpha", new Credentials { AccessToken = "t2", AccessTokenSecret = "s2" }));
            // Saving zeta again replaces its tokens: two accounts remain, alpha first, and zeta's
            // row holds t3.
            Assert.True(db.SaveTwitterCredentials("zeta", new Credentials { AccessToken = "t3", AccessTokenSecret = "s3" }));
            DataTable accounts = db.GetAllTwitterAccounts();
            Assert.Equal(new[] { "alpha", "zeta" }, accounts.Rows.Cast<DataRow>().Select(r => (string)r["AccountName"]));
            Assert.Equal("t3", accounts.Rows[1]["AccessToken"]);

            // The total is read first because other tests in the shared database may already have
            // sent tweets.
            int sent = db.GetNumOfTweetsSentInLastOneMonth();
            Assert.False(db.IsListingTweeted(listingID, "zeta"));
            Assert.True(db.SaveListingTweeted(listingID, "zeta", "tweet-1"));
            // A second tweet of the same listing from the same account succeeds but adds only one
            // to the monthly count. Tweeted state is kept per account.
            Assert.True(db.SaveListingTweeted(listingID, "zeta", "tweet-2"));
            Assert.True(db.IsListingTweeted(listingID, "zeta"));
            Assert.False(db.IsListingTweeted(listingID, "alpha"));
            Assert.True(Flag(listingID, "SentToTwitter"));
            Assert.Equal(sent + 1, db.GetNumOfTweetsSentInLastOneMonth());
        }

        [Fact]
        public void FacebookAccountsAndPostedListingsAreKept()
        {
            var db = fixture.Db;
            long listingID = AddListing(db, "Posted", "US", "seller-fb", "910002");
            DateTime expires = new DateTime(2030, 1, 2, 3, 4, 5);
            Assert.True(db.SaveFacebookCredentials("page-b", "token-1", expires));
            Assert.True(db.SaveFacebookCredentials("page-a", "token-2", expires));
            // Resaving page-b replaces both its token and its expiry.
            Assert.True(db.SaveFacebookCredentials("page-b", "token-3", expires.AddDays(1)));
            DataTable accounts = db.GetAllFacebookAccounts();
            Assert.Equal(new[] { "page-a", "page-b" }, accounts.Rows.Cast<DataRow>().Select(r => (string)r["AccountName"]));
            Assert.Equal("token-3", accounts.Rows[1]["AccessToken"]);
            Assert.Equal(expires.AddDays(1), accounts.Rows[1]["Expires"]);

            // The total is taken before posting, for the same reason as the tweet count.
            int posted = db.GetNumOfPostsSentInLastOneMonth();
            Assert.False(db.IsListingPosted(listingID, "page-a"));
            Assert.True(db.SaveListingPosted(listingID, "page-a", "post-1"));
            Assert.True(db.SaveListingPosted(listingID, "page-a", "post-2"));
            Assert.True(db.IsListingPosted(listingID, "page-a"));
            Assert.False(db.IsListingPosted(listingID, "page-b"));
            Assert.True(Flag(listingID, "SentToFacebook"));
            Assert.Equal(posted + 1, db.GetNumOfPostsSentInLastOneMonth());
        }
    }
}
