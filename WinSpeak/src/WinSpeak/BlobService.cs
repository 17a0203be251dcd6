/*
 * Wraps one BlobServiceClient built from a connection string and works on blobs addressed by
 * container name and blob name. Every method except the SAS link first goes through
 * GetContainerAsync, which creates the container when it is missing, so callers need no setup
 * step. Uploads overwrite, deletes accept a missing blob, and appends go to an append blob.
 */
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Specialized;
using Azure.Storage.Sas;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace WinSpeak
{
    /// <summary>
    /// Blob storage access over Azure.Storage.Blobs. Containers are created on first use.
    /// </summary>
    public class BlobService
    {
        /// <summary>
        /// The one client every method shares; container and blob clients are derived from it on
        /// each call.
        /// </summary>
        private readonly BlobServiceClient _blobServiceClient;

        public BlobService(string connectionString)
        {
            _blobServiceClient = new BlobServiceClient(connectionString);
        }

        /// <summary>
        /// CreateIfNotExistsAsync runs on every call, so each operation costs an extra request but
        /// also works on a new account.
        /// </summary>
        private async Task<BlobContainerClient> GetContainerAsync(string containerName)
        {
            var container = _blobServiceClient.GetBlobContainerClient(containerName);
            await container.CreateIfNotExistsAsync();
            return container;
        }

        public async Task UploadBlobStreamAsync(string containerName, string fileName, Stream stream)
        {
            var container = await GetContainerAsync(containerName);
            // overwrite: true replaces an existing blob instead of failing.
            await container.GetBlobClient(fileName).UploadAsync(stream, overwrite: true);
        }

        /// <summary>
        /// Appends the text to an append blob, created when missing.
        /// </summary>
        public async Task AppendToBlobStreamAsync(string containerName, string fileName, string text)
        {
            var container = await GetContainerAsync(containerName);
            var appendBlob = container.GetAppendBlobClient(fileName);
            // Must come before AppendBlockAsync, because appending needs an existing append blob;
            // an existing blob keeps its content, so repeated calls add up the text.
            await appendBlob.CreateIfNotExistsAsync();
            // The text is encoded as UTF-8 and added as one block per call.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                await appendBlob.AppendBlockAsync(stream);
        }

        public async Task<bool> GetBlobFileExistsAsync(string containerName, string fileName)
        {
            var container = await GetContainerAsync(containerName);
            return (await container.GetBlobClient(fileName).ExistsAsync()).Value;
        }

        public async Task<string> GetBlobTextFileContentAsync(string containerName, string fileName)
        {
            var container = await GetContainerAsync(containerName);
            var content = await container.GetBlobClient(fileName).DownloadContentAsync();
            // BinaryData.ToString decodes the downloaded bytes as UTF-8.
            return content.Value.Content.ToString();
        }

        public async Task<Stream> GetBlobBinaryFileContentAsync(string containerName, string fileName)
        {
            var container = await GetContainerAsync(containerName);
            var content = await container.GetBlobClient(fileName).DownloadContentAsync();
            // The whole blob is downloaded into memory before the stream is returned.
            return content.Value.Content.ToStream();
        }

        public async Task DeleteBlobFileAsync(string containerName, string fileName)
        {
            var container = await GetContainerAsync(containerName);
            // No error when the blob is already gone.
            await container.GetBlobClient(fileName).DeleteIfExistsAsync();
        }

        /// <summary>
        /// A read-only SAS link to the blob, valid for one hour.
        /// </summary>
        public Uri GetServiceSasUriForBlob(string containerName, string fileName)
        {
            // Unlike the other methods, this does not create the container and sends no request.
            var blobClient = _blobServiceClient.GetBlobContainerClient(containerName).GetBlobClient(fileName);
            // Read permission only, expiring one hour after this call.
            return blobClient.GenerateSasUri(BlobSasPermissions.Read, DateTimeOffset.UtcNow.AddHours(1));
        }
    }
}
