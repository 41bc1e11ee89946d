/*
 * Runs BLManagerXXX's static helpers against the test database from DatabaseFixture. The helpers
 * find an ad template named in an HTML comment, follow a chain of renamed seller accounts, read
 * the pictures folder from settings and download a picture through a local HTTP listener. The
 * class is in the "Database" collection, so xUnit does not run it in parallel with the other
 * database tests, and they all share one database. Distinct names such as "Oak frame" and the
 * acme_ accounts keep each test's rows apart.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DatabaseManager;
using Xunit;

namespace BackEnd.Tests.Database
{
    /// <summary>
    /// BLManagerXXX's jobs that read the database or download: the ad template named in a
    /// description, old and new seller accounts, the pictures folder and a picture saved locally.
    /// </summary>
    [Collection("Database")]
    public class BLManagerDatabaseTests
    {
        private readonly SQLServerDatabaseManagerType db;

        public BLManagerDatabaseTests(DatabaseFixture fixture)
        {
            // The fixture owns the database, and every test here writes into that same instance.
            db = fixture.Db;
        }

        [Fact]
        public void TheAdTemplateNamedInTheDescriptionIsFoundByTitle()
        {
            // Saving with 0 as the first argument adds the template. Its generated TemplateID is
            // then read back by title.
            Assert.True(db.SaveAdTemplate(0, "Oak frame", "<div>[[Description]]</div>"));
            long templateID = Convert.ToInt64(db.GetAdTemplateByTitle("Oak frame").Rows[0]["TemplateID"]);

            // The title is taken from an AdTemplate HTML comment anywhere in the text and looked
            // up in the database.
            Assert.Equal(templateID, BLManagerXXX.ExtractADTemplateID("<p>x</p><!-- AdTemplate: Oak frame --><p>y</p>", db));
            // A title with no saved template gives null.
            Assert.Null(BLManagerXXX.ExtractADTemplateID("<!-- AdTemplate: Oak none -->", db));
            // A comment with no closing --> also gives null, so the closing marker is required.
            Assert.Null(BLManagerXXX.ExtractADTemplateID("<!-- AdTemplate: Oak frame", db));
        }

        [Fact]
        public void ARenamedSellerAccountBringsItsOldAndNewIDs()
        {
            // The three accounts form a chain through NewUserID: old to mid to new, and the newest
            // has no successor.
            foreach (var (userID, newUserID) in new[] { ("acme_old", "acme_mid"), ("acme_mid", "acme_new"), ("acme_new", null) })
            {
                ListingJobsTests.Sql(db, "INSERT INTO eBaySellerAccounts (UserID, NewUserID, eBayAuthToken, Site) VALUES (@p1, @p2, 't', 'US')", userID, (object)newUserID ?? DBNull.Value);
            }

            // Starting from the newest name, the whole chain comes back newest first. Starting
            // from the oldest, it comes back oldest first.
            Assert.Equal(new[] { "acme_new", "acme_mid", "acme_old" }, BLManagerXXX.GetAllSellerAccountsOldOrNew("acme_new", db));
            Assert.Equal(new[] { "acme_old", "acme_mid", "acme_new" }, db.GetAllSellerAccountsOldOrNew("acme_old"));
            // An account not in the table still returns itself alone.
            Assert.Equal(new[] { "acme_other" }, db.GetAllSellerAccountsOldOrNew("acme_other"));
        }

        [Fact]
        public void PicturesGoToTheConfiguredFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "backend-pictures-" + Guid.NewGuid().ToString("N"));
            // The folder is stored under the enum member's name as the setting name.
            db.SaveSettings(global::DataObject.SettingNameEnum.ImportedPicturesDirectory.ToString(), folder);

            Assert.Equal(folder, BLManagerXXX.GetPicturesDirectory(db));
        }

        [Fact]
        public void AnEBayPictureIsDownloadedInItsLargeSizeUnderANewName()
        {
            // Binding to port 0 lets the operating system pick a free port. That port is then
            // released so HttpListener can use it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string folder = Path.Combine(Path.GetTempPath(), "backend-download-" + Guid.NewGuid().ToString("N"));
            string requested = null;
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // The server answers exactly two requests. Each time it records the path asked for
                // and sends three bytes back.
                Task serve = Task.Run(() =>
                {
                    for (int i = 0; i < 2; i++)
                    {
                        var context = listener.GetContext();
                        requested = context.Request.Url.AbsolutePath;
                        context.Response.OutputStream.Write(new byte[] { 1, 2, 3 }, 0, 3);
                        context.Response.Close();
                    }
                });
                // The URL ends in $_12.JPG and has a query string, the form whose size code gets
                // rewritten before downloading.
                string url = "http://127.0.0.1:" + port + "/00/s/z/$_12.JPG?set_id=1";

                // The result is the saved path and an error text. Saving the same title and number
                // twice gives the suffixes -01 and -02, so the first file is not overwritten.
                string[] first = BLManagerXXX.SaveeBayPictureLocallyAsync(url, folder, "Red/Mug", "42");
                string[] second = BLManagerXXX.SaveeBayPictureLocallyAsync(url, folder, "Red/Mug", "42");
                // The wait is capped at five seconds, so a request that never arrives cannot hang
                // the test.
                serve.Wait(5000);

                // The size code $_12 was replaced by $_57 and the query string was dropped before
                // the request was sent.
                Assert.Equal("/00/s/z/$_57.JPG", requested);
                // The '/' in the title becomes '_' to make a valid file name. An empty second
                // element means the download succeeded.
                Assert.Equal(new[] { "Red_Mug-42-01.JPG", "" }, new[] { Path.GetFileName(first[0]), first[1] });
                Assert.Equal("Red_Mug-42-02.JPG", Path.GetFileName(second[0]));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(first[0]));
            }

            // Once the listener is disposed nothing answers on the port, so the download fails.
            // The path comes back empty and the error text is filled.
            string[] failed = BLManagerXXX.SaveeBayPictureLocallyAsync("http://127.0.0.1:" + port + "/a.jpg", folder, "t", "1");
            Assert.Equal("", failed[0]);
            Assert.NotEmpty(failed[1]);
        }
    }
}
