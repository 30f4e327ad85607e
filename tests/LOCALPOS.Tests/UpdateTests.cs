/*
 * Tests the remote update check against a local server serving JSON. A newer version gives a
 * RemoteUpdateInfo with title, message, link and mandatory flag. A same or older version gives
 * null even when the update flag is set. A flag without a version is read from strings or numbers.
 * Bad JSON or a server that is gone gives null rather than an exception. Login is checked to show
 * the notice at start, and the running version reads as 1.0.0.
 */
using System.Threading.Tasks;
using LOCALPOS.Helpers;
using LOCALPOS.Helpers.Settings;
using Xunit;

namespace LOCALPOS.Tests
{
    public class UpdateTests : UiTestBase
    {
        /// <summary>
        /// The await sits inside the using, so the server stays up until the check has returned.
        /// </summary>
        private static async Task<RemoteUpdateInfo> Check(string json)
        {
            using (var server = new LocalServer(json))
                return await RemoteUpdateHelper.CheckForUpdateAsync(server.Url);
        }

        [Fact]
        public void LoginShowsTheNoticeOfANewerVersionAtStart()
        {
            using (var server = new LocalServer("{\"sonSurum\":\"9.0.0\",\"baslik\":\"Yeni Sürüm\",\"mesaj\":\"Lütfen güncelleyin.\"}"))
            {
                SettingType settings = Setting.Get();
                settings.UpdateUrl = server.Url;
                Setting.Save(settings);

                RunUi(async () =>
                {
                    new Login().Show();
                    await Until(() => Messages.Count == 1);
                });
            }
            // The recorded text is "title: message" followed by lines naming the new and current
            // versions.
            Assert.StartsWith("Yeni Sürüm: Lütfen güncelleyin.", Messages[0]);
            Assert.Contains("Yeni sürüm: 9.0.0", Messages[0]);
            Assert.Contains("Mevcut sürüm: 1.0.0", Messages[0]);
        }

        [Fact]
        public async Task NewerVersionGivesTheNoticeData()
        {
            // "v2.0.0-beta" still counts as newer than 1.0.0, is returned as given, and "evet"
            // sets the mandatory flag.
            RemoteUpdateInfo info = await Check("{\"sonSurum\":\"v2.0.0-beta\",\"baslik\":\"Yeni\",\"mesaj\":\"Güncelleyin\",\"link\":\"http://127.0.0.1/indir\",\"zorunlu\":\"evet\"}");

            Assert.True(info.IsMandatory);
            Assert.Equal("Yeni", info.Title);
            Assert.Equal("Güncelleyin", info.Message);
            Assert.Equal("http://127.0.0.1/indir", info.DownloadUrl);
            Assert.Equal("v2.0.0-beta", info.LatestVersion);
            Assert.StartsWith("1.0.0", info.CurrentVersion);
        }

        [Fact]
        public async Task SameOrOlderVersionGivesNullEvenWithTheFlag()
        {
            Assert.Null(await Check("{\"sonSurum\":\"1.0.0\"}"));
            // latestVersion is read as well; 0.9 is older, so the true flag is ignored.
            Assert.Null(await Check("{\"guncellemeVar\":true,\"latestVersion\":\"0.9\"}"));
        }

        [Fact]
        public async Task FlagWithoutVersionIsReadFromStringsAndNumbers()
        {
            // With no version the flag alone decides; zorunlu 0 reads as not mandatory, and a
            // missing title and link give the default title and a null link.
            RemoteUpdateInfo info = await Check("{\"guncellemeVar\":\"evet\",\"zorunlu\":0}");
            Assert.NotNull(info);
            Assert.False(info.IsMandatory);
            Assert.Equal("Guncelleme Hazir", info.Title);
            Assert.Null(info.DownloadUrl);

            Assert.Null(await Check("{\"guncellemeVar\":\"hayir\"}"));
        }

        [Fact]
        public async Task BadJsonOrUnreachableServerGivesNull()
        {
            Assert.Null(await Check("{not json"));

            string url;
            // The server is disposed before the check, so the URL has no listener.
            using (var server = new LocalServer("{}"))
                url = server.Url;
            Assert.Null(await RemoteUpdateHelper.CheckForUpdateAsync(url));
        }
    }
}
