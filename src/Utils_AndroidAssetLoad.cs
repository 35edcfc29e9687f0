using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads files under StreamingAssets; path is relative to that folder.
/// </summary>
public static class Utils_AndroidAssetLoad
{
    public static string LoadTextFile(string path)
    {
        return File.ReadAllText(Application.streamingAssetsPath + "/" + path, new UTF8Encoding(false));
    }

    public static byte[] LoadFile(string path)
    {
        return File.ReadAllBytes(Application.streamingAssetsPath + "/" + path);
    }
}
