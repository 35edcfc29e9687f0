/*
 * Wraps System.IO for writing, appending, reading, copying, deleting and listing files. It also
 * reads packaged text through Utils_AndroidAssetLoad, optionally decoding it with Utils_Decrypt.
 * Most methods catch exceptions, log a warning, and return null, an empty array or nothing.
 * CheckFileExists, CloneFile and the listing methods have no catch, and CloneFile and the listing
 * methods let I/O errors reach the caller.
 */
using UnityEngine;

using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class Utils_File
{
    /// <summary>
    /// Creates the directory if needed, then writes one line per content entry. An empty array
    /// writes nothing and leaves any existing file as it is. Streams opened before a failure are
    /// disposed in the catch.
    /// </summary>
    public static void CreateFile(string path, string fileName, string[] content)
    {
        FileStream fs = null;
        StreamWriter sw = null;
        try
        {
            // 檢查目錄是否存在，如無則創建
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // 檢查檔案是否存在，如無則創建檔案
            if (Directory.Exists(path) && content.Length > 0)
            {
                string file = Path.Combine(path, fileName);
                // FileMode.Create truncates an existing file, so old content is replaced, not
                // appended.
                fs = new FileStream(file, FileMode.Create);
                sw = new StreamWriter(fs);
                for (int i = 0; i < content.Length; i++)
                {
                    sw.WriteLine(content[i]);
                }
                sw.Flush();
                sw.Dispose();
                fs.Dispose();
            }
        }
        catch (Exception e)
        {
            if (sw != null)
                sw.Dispose();

            if (fs != null)
                fs.Dispose();

            Debug.LogWarning(e);
        }
    }


    /// <summary>
    /// 刪除檔案
    /// </summary>
    /// <param name="path"></param>
    /// <param name="fileName"></param>
    public static void DeleteFile(string path, string fileName)
    {
        try
        {
            string file = Path.Combine(path, fileName);
            // File.Delete is reached only when something exists at the combined path; errors are
            // logged.
            if (Directory.Exists(file) || File.Exists(file))
            {
                File.Delete(file);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
    }

    /// <summary>
    /// 刪除以搜尋路徑下所有後綴檔名檔案
    /// </summary>
    /// <param name="path"></param>
    /// <param name="Extension"></param>
    public static void DeleteAllFile(string path, string Extension)
    {
        try
        {
            if (Directory.Exists(path))
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    // FileInfo.Extension includes the leading dot, so Extension must be given as
                    // ".txt" rather than "txt". The comparison ignores case and only looks at the
                    // top directory, not subfolders.
                    if (file.Extension.ToLower() == Extension.ToLower())
                    {
                        file.Delete();
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
    }

    /// <summary>
    /// 寫出檔案訊息
    /// </summary>
    /// <param name="path"></param>
    /// <param name="fileName"></param>
    /// <param name="content"></param>
    /// <param name="Create"> false為附加訊息於內容下方，true從起始覆蓋</param>
    public static void WriteFile(string path, string fileName, string[] content, bool Create = false)
    {
        try
        {
            string file = Path.Combine(path, fileName);
            //先判斷單檔案是否存在
            if (File.Exists(file))
            {
                // Create true truncates the file; false adds the new lines after the existing
                // ones.
                FileStream fileStream = new FileStream(file, Create ? FileMode.Create : FileMode.Append);
                StreamWriter sw = new StreamWriter(fileStream);
                for (int i = 0; i < content.Length; i++)
                {
                    sw.WriteLine(content[i]);
                }
                sw.Flush();
                sw.Close();
                fileStream.Close();
            }
            else
            {
                // For a missing file the Create flag makes no difference, and the directory is
                // made first.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                //不存在則創建
                FileStream fs = new FileStream(file, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                for (int i = 0; i < content.Length; i++)
                {
                    sw.WriteLine(content[i]);
                }
                sw.Flush();
                sw.Close();
                fs.Close();
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
    }

    /// <summary>
    /// 讀取檔案訊息
    /// </summary>
    /// <param name="path"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static string[] ReadFileAllLines(string path, string fileName)
    {
        // Stays null when reading fails, for example when the file is missing, so callers must
        // check for null.
        string[] content = null;
        try
        {
            string file = Path.Combine(path, fileName);
            content = File.ReadAllLines(file);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
        return content;
    }

    /// <summary>
    /// 讀取某檔案中所有的Byte資料
    /// </summary>
    /// <param name="path">檔案路徑</param>
    /// <param name="fileName">檔案名稱(包含副檔名)</param>
    /// <returns></returns>
    public static byte[] ReadBytesFromFile(string path, string fileName)
    {
        byte[] byteArray = null;
        try
        {
            string file = Path.Combine(path, fileName);

            // The whole content is also logged as UTF-8 text.
            byteArray = System.IO.File.ReadAllBytes(file);
            string str = System.Text.Encoding.UTF8.GetString(byteArray);

            Debug.Log(str);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
        return byteArray;
    }

    public static void WriteBytesToFile(byte[] data, string path, string fileName)
    {
        try
        {
            string file = Path.Combine(path, fileName);
            // Overwrites any existing file but does not create a missing directory; that failure
            // is logged.
            File.WriteAllBytes(file, data);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
    }

    /// <summary>
    /// 讀取StreamingAsset所有資料
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string[] ReadStreamingAssetAllLines(string path)
    {
        string[] data = new string[0];
        try
        {
            string text = Utils_AndroidAssetLoad.LoadTextFile(path);
            // Splits on CRLF only: LF-only text stays one element, and "a\r\nb\r\n" gives "a", "b"
            // and a trailing "". IgnoreCase has no effect on these characters.
            data = System.Text.RegularExpressions.Regex.Split(text, "\r\n", RegexOptions.IgnoreCase);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
        return data;
    }

    public static string[] ReadStreamingAssetAllLinesDecrypeWhitByte(string path)
    {
        string[] data = new string[0];
        byte[] temp = null;

        try
        {
            temp = Utils_AndroidAssetLoad.LoadFile(path);
            // The bytes are XOR-decoded with the shared key before UTF-8 decoding.
            temp = Utils_Decrypt.TextDecrypt(temp, Utils_Decrypt.GetKeyInString(string.Empty));
            string str = System.Text.Encoding.UTF8.GetString(temp);
            // Environment.NewLine is split into single characters and empty entries are removed.
            // On Windows, "a\r\n\r\nb" gives "a", "b"; where NewLine is "\n", a CR stays at the
            // end of each line.
            data = str.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
        return data;
    }

    public static string[] ReadAllLinesAndDecode(string path)
    {
        string[] data = null;
        try
        {
            string text = Utils_AndroidAssetLoad.LoadTextFile(path);
            data = System.Text.RegularExpressions.Regex.Split(text, "\r\n", RegexOptions.IgnoreCase);
            // Each CRLF-separated line is decoded as its own Base64 DES string. If one line fails,
            // the loop stops and the returned array holds decoded lines before it and encoded
            // lines after it; if loading fails, null is returned.
            for (int i = 0; i < data.Length; i++)
            {
                string str = Utils_Decrypt.Decrypt(data[i], Utils_Decrypt.GetKeyInString(string.Empty));
                data[i] = str;

            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
        return data;
    }

    /// <summary>
    /// 檢察檔案存在
    /// </summary>
    /// <param name="Path"></param>
    /// <returns></returns>
    public static bool CheckFileExists(string Path)
    {
        if (File.Exists(Path))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 複製檔案
    /// </summary>
    /// <param name="sourcePath"></param>
    /// <param name="fileName"></param>
    /// <param name="clonePath"></param>
    /// <param name="ClonefileName"></param>
    /// <returns></returns>
    public static bool CloneFile(string sourcePath, string fileName, string clonePath, string ClonefileName)
    {
        // Returns false when the source is missing. CopyTo's true overwrites an existing clone,
        // and other I/O errors propagate.
        string source = Path.Combine(sourcePath, fileName);
        string clone = Path.Combine(clonePath, ClonefileName);
        FileInfo info = new FileInfo(source);
        if (info.Exists)
        {
            info.CopyTo(clone, true);
            return true;
        }
        return false;
    }

    public static List<FileInfo> GetDirectoryAllFileInfo(string Path)
    {
        // Lists only the top directory and throws if it does not exist.
        DirectoryInfo dir = new DirectoryInfo(Path);
        List<FileInfo> InfoList = new List<FileInfo>();


        InfoList = new List<FileInfo>(dir.GetFiles());
        return InfoList;
    }
    public static List<FileInfo> GetDirectoryAllFileInfo(string Path, string[] fileExtensions)
    {
        DirectoryInfo dir = new DirectoryInfo(Path);
        List<FileInfo> InfoList = new List<FileInfo>();

        // With no patterns only top-level files are listed, while each pattern (such as "*.png")
        // also searches subfolders. A file matching two patterns appears twice.
        if (fileExtensions == null || fileExtensions.Length == 0)
        {
             InfoList = new List<FileInfo>(dir.GetFiles());
        }
        else
        {
            for (int i = 0; i < fileExtensions.Length; i++)
            {
                List<FileInfo> currentInfoList = new List<FileInfo>(dir.GetFiles(fileExtensions[i], SearchOption.AllDirectories));
                InfoList = Utils_List.ConcatList(InfoList, currentInfoList);
            }
        }

        return InfoList;
    }
}
