using System.Security.Cryptography;

namespace GARTALIN.Helpers;

public static class EncryptionHelper
{
    /// <summary>
    /// True when the file's MD5 equals md5, given as 32 hex characters (as md5sum prints them, any case).
    /// </summary>
    public static bool CheckMD5FromFilePath(string filePath, string md5)
    {
        using FileStream stream = File.OpenRead(filePath);
        string actual = Convert.ToHexString(MD5.HashData(stream));
        return string.Equals(actual, md5?.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}
