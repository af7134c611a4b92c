namespace GARTALIN.Helpers;

/// <summary>
/// HTTP access to the update server.
/// </summary>
public static class RemoteConnection
{
    private static readonly HttpClient _client = new() { Timeout = TimeSpan.FromSeconds(30) };

    /// <summary>
    /// Returns the body of the page; throws on an HTTP error.
    /// </summary>
    public static async Task<string> GetHttpPage(string url)
    {
        return await _client.GetStringAsync(url);
    }

    /// <summary>
    /// Downloads url to localPath, creating its folder; throws on an HTTP error and then writes nothing.
    /// </summary>
    public static async Task GetFileFromUrl(string url, string localPath)
    {
        using HttpResponseMessage response = await _client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
        response.EnsureSuccessStatusCode();

        string? folder = Path.GetDirectoryName(Path.GetFullPath(localPath));
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }

        await using FileStream file = File.Create(localPath);
        await response.Content.CopyToAsync(file);
    }
}
