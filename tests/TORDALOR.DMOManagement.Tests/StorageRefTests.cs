/*
 * StorageRef is tested in both modes: with true the string is treated as a local file path, and
 * with false as a blob URL. Each mode checks that a read stream returns the stored bytes. A write
 * with the flag false fails when the target already exists and leaves the old content in place,
 * while true replaces it. The file mode fails with an IOException and the blob mode with a
 * RequestFailedException.
 */
using Azure;
using Azure.Storage.Blobs;
using Azure.Storage.Sas;
using TORDALOR.DMOManagement.Operations;

namespace TORDALOR.DMOManagement.Tests;

public class StorageRefTests
{
    [Fact]
    public async Task FilePaths_ReadAndWrite()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        string audio = Path.Combine(folder, "audio.wav");
        File.WriteAllBytes(audio, [1, 2, 3]);
        // The stream sits in its own block so that it is disposed before the later writes into the
        // same folder.
        await using (var stream = await new StorageRef(true, audio).OpenReadStream(default))
        {
            var read = new MemoryStream();
            await stream.CopyToAsync(read);
            Assert.Equal([1, 2, 3], read.ToArray());
        }

        var result = new StorageRef(true, Path.Combine(folder, "result.txt"));
        await result.WriteAllText("first", false, default);
        // Writing again without overwrite must fail, because result.txt already exists from the
        // first write.
        await Assert.ThrowsAsync<IOException>(() => result.WriteAllText("second", false, default));
        Assert.Equal("first", File.ReadAllText(result.Path));
        await result.WriteAllText("third", true, default);
        Assert.Equal("third", File.ReadAllText(result.Path));
    }

    /// <summary>
    /// Needs Azurite's blob service on 127.0.0.1:10000, as .ci/run starts it.
    /// </summary>
    [Fact]
    public async Task BlobUrls_ReadAndWrite()
    {
        // The "N" format gives 32 hex digits without hyphens, so each run gets a new container
        // whose name is valid for blob storage.
        var container = new BlobServiceClient("UseDevelopmentStorage=true").GetBlobContainerClient("jobs-" + Guid.NewGuid().ToString("N"));
        await container.CreateAsync();
        await container.GetBlobClient("audio.wav").UploadAsync(new BinaryData(new byte[] { 4, 5, 6 }));
        // The SAS grants every container permission for one hour, so a blob URL built from it
        // carries its own authorization.
        var sas = container.GenerateSasUri(BlobContainerSasPermissions.All, DateTimeOffset.UtcNow.AddHours(1));
        // BlobUriBuilder keeps the SAS query string and changes only the blob name, giving a
        // signed URL for each blob.
        string BlobUrl(string name) => new BlobUriBuilder(sas) { BlobName = name }.ToUri().ToString();

        await using (var stream = await new StorageRef(false, BlobUrl("audio.wav")).OpenReadStream(default))
        {
            var read = new MemoryStream();
            await stream.CopyToAsync(read);
            Assert.Equal([4, 5, 6], read.ToArray());
        }

        var result = new StorageRef(false, BlobUrl("result.txt"));
        await result.WriteAllText("first", false, default);
        // Here the blob already exists, so the failed write surfaces as the Azure SDK's
        // RequestFailedException.
        await Assert.ThrowsAsync<RequestFailedException>(() => result.WriteAllText("second", false, default));
        Assert.Equal("first", (await container.GetBlobClient("result.txt").DownloadContentAsync()).Value.Content.ToString());
        await result.WriteAllText("third", true, default);
        Assert.Equal("third", (await container.GetBlobClient("result.txt").DownloadContentAsync()).Value.Content.ToString());
    }
}
