/*
 * Downloads a JSON document over HTTP and turns it into a RemoteUpdateInfo in two cases: it names
 * a version newer than the running assembly, or it sets an update flag without giving any version.
 * CheckForUpdateAsync fetches the text through one shared client and passes it to ParseUpdateInfo.
 * ParseUpdateInfo reads each field through a list of accepted key aliases and compares versions
 * after both sides are normalised. Network, timeout and parse failures are all swallowed, so
 * callers get null both when there is no update and when the check could not be made.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace LOCALPOS.Helpers
{
    internal static class RemoteUpdateHelper
    {
        /// <summary>
        /// Every check shares this one client. A server slower than six seconds raises a timeout,
        /// and the catch below turns it into null.
        /// </summary>
        private static readonly HttpClient UpdateHttpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(6)
        };

        public static async Task<RemoteUpdateInfo> CheckForUpdateAsync(string url)
        {
            try
            {
                var json = await UpdateHttpClient.GetStringAsync(url);
                return ParseUpdateInfo(json);
            }
            catch
            {
                return null;
            }
        }

        private static RemoteUpdateInfo ParseUpdateInfo(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return null;

            try
            {
                var root = JObject.Parse(json);
                var currentVersion = GetCurrentVersion();
                var latestVersion = ReadString(root, "sonSurum", "latestVersion", "version", "surum");
                var hasUpdate = ReadFlexibleBool(root, "guncellemeVar", "guncellemeVarMi", "updateAvailable", "update", "aktif", "evet");

                // An update is reported when the remote version parses and is greater, or when a
                // flag is set and no version text is present. With current 1.2.0, latest 1.3.0 is
                // reported. Latest 1.2.0 with the flag true is not, because a present version
                // overrides the flag. Latest "beta" with the flag true is not either, because
                // unparseable text is not blank.
                if (!IsRemoteVersionNewer(currentVersion, latestVersion) && !(hasUpdate && string.IsNullOrWhiteSpace(latestVersion)))
                    return null;

                return new RemoteUpdateInfo
                {
                    IsMandatory = ReadFlexibleBool(root, "zorunlu", "mecburi", "forceUpdate", "mandatory"),
                    Title = ReadString(root, "baslik", "title") ?? "Guncelleme Hazir",
                    Message = ReadString(root, "mesaj", "aciklama", "message", "description") ?? "Uygulama icin yeni bir guncelleme yayinlandi.",
                    DownloadUrl = ReadString(root, "link", "url", "downloadUrl", "indirmeLinki", "guncellemeLinki"),
                    CurrentVersion = currentVersion,
                    LatestVersion = latestVersion
                };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Aliases are tried in order with case-insensitive matching. A boolean or number ends the
        /// search even when it is false, and numbers count as true only above zero (0.5 true, -1
        /// false). A null, an array or an unrecognised string moves on to the next alias, and when
        /// nothing is usable the result is false.
        /// </summary>
        private static bool ReadFlexibleBool(JObject root, params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                if (!root.TryGetValue(propertyName, StringComparison.OrdinalIgnoreCase, out var token))
                    continue;

                switch (token.Type)
                {
                    case JTokenType.Boolean:
                        return token.Value<bool>();
                    case JTokenType.Integer:
                    case JTokenType.Float:
                        return token.Value<decimal>() > 0;
                    case JTokenType.String:
                        var text = token.Value<string>()?.Trim();
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            if (text.Equals("true", StringComparison.OrdinalIgnoreCase) ||
                                text.Equals("1", StringComparison.OrdinalIgnoreCase) ||
                                text.Equals("yes", StringComparison.OrdinalIgnoreCase) ||
                                text.Equals("evet", StringComparison.OrdinalIgnoreCase) ||
                                text.Equals("var", StringComparison.OrdinalIgnoreCase) ||
                                text.Equals("aktif", StringComparison.OrdinalIgnoreCase))
                            {
                                return true;
                            }

                            if (text.Equals("false", StringComparison.OrdinalIgnoreCase) ||
                                text.Equals("0", StringComparison.OrdinalIgnoreCase) ||
                                text.Equals("no", StringComparison.OrdinalIgnoreCase) ||
                                text.Equals("hayir", StringComparison.OrdinalIgnoreCase) ||
                                text.Equals("yok", StringComparison.OrdinalIgnoreCase) ||
                                text.Equals("pasif", StringComparison.OrdinalIgnoreCase))
                            {
                                return false;
                            }
                        }
                        break;
                }
            }

            return false;
        }

        private static string ReadString(JObject root, params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                if (!root.TryGetValue(propertyName, StringComparison.OrdinalIgnoreCase, out var token))
                    continue;

                // Non-string values are rendered as JSON text, so a numeric version 2.1 still
                // reads as "2.1". Blank results fall through to the next alias.
                var value = token.Type == JTokenType.String
                    ? token.Value<string>()
                    : token.ToString();

                if (!string.IsNullOrWhiteSpace(value))
                    return value.Trim();
            }

            return null;
        }

        private static string GetCurrentVersion()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var informationalVersion = assembly
                .GetCustomAttribute<AssemblyInformationalVersionAttribute>()?
                .InformationalVersion?
                .Trim();

            if (!string.IsNullOrWhiteSpace(informationalVersion))
                return informationalVersion;

            return assembly.GetName().Version?.ToString(3) ?? "1.0.0";
        }

        private static bool IsRemoteVersionNewer(string currentVersion, string latestVersion)
        {
            if (string.IsNullOrWhiteSpace(latestVersion))
                return false;

            var current = NormalizeVersion(currentVersion);
            var latest = NormalizeVersion(latestVersion);

            // If either side fails to parse, no update is reported by version, which leaves only
            // the flag path in ParseUpdateInfo.
            if (current == null || latest == null)
                return false;

            return latest > current;
        }

        private static Version NormalizeVersion(string versionText)
        {
            if (string.IsNullOrWhiteSpace(versionText))
                return null;

            // Strips leading v characters, then everything from '+' and then everything from '-',
            // so "v2.3.1-beta+abc" becomes 2.3.1.
            var cleaned = versionText.Trim()
                .TrimStart('v', 'V');

            var plusIndex = cleaned.IndexOf('+');
            if (plusIndex >= 0)
                cleaned = cleaned.Substring(0, plusIndex);

            var dashIndex = cleaned.IndexOf('-');
            if (dashIndex >= 0)
                cleaned = cleaned.Substring(0, dashIndex);

            // TryParse needs two to four numeric parts, so "3" yields null. Unset parts compare
            // lower, so 1.2.0 counts as newer than 1.2.
            return Version.TryParse(cleaned, out var version) ? version : null;
        }
    }
}
