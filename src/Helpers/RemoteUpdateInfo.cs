namespace LOCALPOS.Helpers
{
    /// <summary>
    /// A newer release found by RemoteUpdateHelper.CheckForUpdateAsync.
    /// </summary>
    public class RemoteUpdateInfo
    {
        public bool IsMandatory { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string DownloadUrl { get; set; }
        public string CurrentVersion { get; set; }
        public string LatestVersion { get; set; }
    }
}
