/*
 * Keeps each user's profile as a JSON blob in one container and appends action records to a shared
 * blob there. Published files go to a second container, and each publish returns a URL on the
 * given host that names the blob. Every call goes through one lazily created BlobService and
 * blocks on its async methods until they finish. Get rebuilds the usage totals from the stored
 * Usages on each read.
 */
using Azure.Storage.Blobs;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using WinSpeakLib.Model;

namespace WinSpeak
{
    public class UserProfileAccess
    {
        private const string ConnectionString = "DefaultEndpointsProtocol=https;AccountName=examplestorage;AccountKey=<STORAGE_ACCOUNT_KEY>;EndpointSuffix=core.windows.net";
        private const string ContainerName = "userprofiles";
        private const string PublishedContainerName = "winspeak-published";

        private static BlobService _BlobService;
        /// <summary>
        /// Built on first use and then reused for the life of the process. The WINSPEAK_STORAGE
        /// environment variable is read only at that moment and wins over the built-in connection
        /// string.
        /// </summary>
        public static BlobService GetBlobService()
        {
            if (_BlobService == null)
                _BlobService = new BlobService(Environment.GetEnvironmentVariable("WINSPEAK_STORAGE") ?? ConnectionString);

            return _BlobService;
        }

        public static void Delete(string userName)
        {
            string fileName = GetUserFileName(userName);
            GetBlobService().DeleteBlobFileAsync(ContainerName, fileName).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The user name is used as is: "user1" gives "user1.profile.json". Create, Update, Get and
        /// Delete all rely on this to find the same blob.
        /// </summary>
        private static string GetUserFileName(string userName)
        {
            return userName + ".profile.json";
        }

        /// <summary>
        /// Stores the profile exactly as given; unlike Update, it does not stamp ModifiedDate.
        /// </summary>
        public static void Create(string userName, UserProfile userProfile)
        {
            string fileName = GetUserFileName(userName);
            string str = JsonConvert.SerializeObject(userProfile);
            using (MemoryStream streamToWrite = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            {
                GetBlobService().UploadBlobStreamAsync(ContainerName, fileName, streamToWrite).GetAwaiter().GetResult();
            }
        }
        /// <summary>
        /// The upload overwrites the stored profile, so a failed upload leaves the old one.
        /// ModifiedDate is stamped on the object the caller passed in.
        /// </summary>
        public static void Update(string userName, UserProfile userProfile)
        {
            userProfile.ModifiedDate = DateTime.UtcNow;
            string fileName = GetUserFileName(userName);
            string str = JsonConvert.SerializeObject(userProfile);
            using (MemoryStream streamToWrite = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            {
                GetBlobService().UploadBlobStreamAsync(ContainerName, fileName, streamToWrite).GetAwaiter().GetResult();
            }
        }
        /// <summary>
        /// Every call appends a newline and then one JSON object to the single blob
        /// "userActions.json" in the profiles container. The blob therefore holds one record per
        /// line, after a leading blank line.
        /// </summary>
        public static void AddUserActions(UserActions userActions)
        {
            string str = JsonConvert.SerializeObject(userActions);
            using (MemoryStream streamToWrite = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            {
                GetBlobService().AppendToBlobStreamAsync(ContainerName, "userActions.json", System.Environment.NewLine + str).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Downloads and parses the whole profile to answer, so a blob that fails to parse throws
        /// instead of returning false.
        /// </summary>
        public static bool Exists(string userName)
        {
            return Get(userName) != null;
        }

        /// <summary>
        /// Checks that the blob exists before reading it and returns null for an unknown user.
        /// </summary>
        public static UserProfile Get(string userName)
        {
            string fileName = GetUserFileName(userName);
            if (GetBlobService().GetBlobFileExistsAsync(ContainerName, fileName).GetAwaiter().GetResult())
            {
                var str = GetBlobService().GetBlobTextFileContentAsync(ContainerName, fileName).GetAwaiter().GetResult();
                var userProfile = JsonConvert.DeserializeObject<UserProfile>(str);
                // The totals are derived from Usages on each read. A null Usages throws.
                userProfile.MonthlySummaries = userProfile.Usages.GetMonthlySummaries(userProfile.Usages);
                userProfile.GrandTotalBytes = userProfile.Usages.GetGrandTotalBytes(userProfile.Usages);
                userProfile.TotalTodayBytes = userProfile.Usages.GetTotalBytesToday(userProfile.Usages);
                userProfile.TotalThisMonthBytes = userProfile.Usages.GetTotalBytesThisMonth(userProfile.Usages);
                userProfile.TotalThisYearBytes = userProfile.Usages.GetTotalBytesThisYear(userProfile.Usages);
                return userProfile;
            }
            else
                return null;
        }

        public static string PublishFile(string userName, string localFileName, string host)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The blob name joins the user name with the file's name, dropping the folder:
                // "user1" and "C:\tmp\talk.mp3" give "user1.talk.mp3".
                string fileName = userName + "." + Path.GetFileName(localFileName);
                byte[] bytes = File.ReadAllBytes(localFileName);   
                ms.Write(bytes, 0, bytes.Length);
                // Rewinds after writing so the upload reads from the start; left at the end, the
                // stream would upload nothing.
                ms.Position = 0;
       
                GetBlobService().UploadBlobStreamAsync(PublishedContainerName, fileName, ms).GetAwaiter().GetResult();
                var uri = GetBlobService().GetServiceSasUriForBlob(PublishedContainerName, fileName);
                // The returned URL points to the host's publishFile endpoint with the blob name
                // escaped, not to the storage account.
                string publishedFileUrl = $"https://{host}/Administration/publishFile?fileName=" + Uri.EscapeDataString(fileName);
                return publishedFileUrl;
            }
        }

        /// <summary>
        /// Unlike PublishFile, the blob is named by HtmlFileName alone with no user prefix, and the
        /// URL targets the publish endpoint. Text is stored as UTF-8.
        /// </summary>
        public static string PublishAsText(string userName, PublishedInfo publishedInfo, string host)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(publishedInfo.Text);
                ms.Write(bytes, 0, bytes.Length);
                ms.Position = 0;
                GetBlobService().UploadBlobStreamAsync(PublishedContainerName, publishedInfo.HtmlFileName, ms).GetAwaiter().GetResult();

                var uri = GetBlobService().GetServiceSasUriForBlob(PublishedContainerName, publishedInfo.HtmlFileName);
                string publishedFileUrl = $"https://{host}/Administration/publish?fileName=" + Uri.EscapeDataString(publishedInfo.HtmlFileName);
                return publishedFileUrl;
            }
        }
    

        /// <summary>
        /// Reads a published blob back by the same name that PublishAsText or PublishFile used.
        /// </summary>
        public static string GetPublishedTextFileContent(string fileName)
        {
            return GetBlobService().GetBlobTextFileContentAsync(PublishedContainerName, fileName).GetAwaiter().GetResult();
        }

        public static Stream GetPublishedBinFileContent(string fileName)
        {
            return GetBlobService().GetBlobBinaryFileContentAsync(PublishedContainerName, fileName).GetAwaiter().GetResult();
        }
    }
}
