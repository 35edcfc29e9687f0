/*
 * Extracts text between delimiter strings and gathers quoted tokens from a text file. Both
 * CutString overloads drop everything up to one character past where StartChar begins, then take
 * the text before the next EndChar; the out overload also returns what follows that EndChar.
 * GetAllDataInfo collects the distinct quoted tokens and passes one const declaration per token to
 * Utils_File.WriteFile.
 */
using System.Collections.Generic;
using System.IO;

public class Utils_String
{
    /// <summary>
    /// 从字符串中提取数据
    /// </summary>
    /// <param name="str">要截取的字符串</param>
    /// <param name="StartChar">开始截取的字符标识</param>
    /// <param name="EndChar">结束截取的字符标识</param>
    /// <returns>截取到的数据</returns>
    public static string CutString(string str, string StartChar, string EndChar)
    {
        string GetString = string.Empty;
        int StartIndex = 0;

        StartIndex = str.IndexOf(StartChar);
        // If StartChar is absent the EndChar search runs on the whole string; for example "[ab]"
        // with "[" and "]" becomes "ab]" and returns "ab".
        if (StartIndex > -1)
        {
            str = str.Substring(StartIndex + 1);
        }

        StartIndex = str.IndexOf(EndChar);
        // An empty string is returned when EndChar is not found.
        if (StartIndex > -1)
        {
            GetString = str.Substring(0, StartIndex);
        }

        return GetString;
    }


    /// <summary>
    /// 从字符串中提取数据
    /// </summary>
    /// <param name="str">要截取的字符串</param>
    /// <param name="StartChar">开始截取的字符标识</param>
    /// <param name="EndChar">结束截取的字符标识</param>
    /// <param name="CutStr">剩余数据的字符串</param>
    /// <returns>截取到的数据</returns>
    public static string CutString(string str, string StartChar, string EndChar, out string CutStr)
    {
        string GetString = string.Empty;
        int StartIndex = 0;

        StartIndex = str.IndexOf(StartChar);
        if (StartIndex > -1)
        {
            str = str.Substring(StartIndex + 1);
        }

        StartIndex = str.IndexOf(EndChar);
        if (StartIndex > -1)
        {
            GetString = str.Substring(0, StartIndex);
        }

        // When EndChar is missing StartIndex is -1, so CutStr receives the whole remaining string.
        CutStr = str.Substring(StartIndex + 1);
        return GetString;
    }

    /// <summary>
    /// 获取文件里面所有的键值
    /// </summary>
    /// <param name="filepath"></param>
    public static void GetAllDataInfo(string filepath = @"E:\test1.txt")
    {
        Dictionary<string, string> infos = new Dictionary<string, string>();
        string[] AllLines = File.ReadAllLines(filepath);

        for (int i = 0; i < AllLines.Length; i++)
        {
            string info = AllLines[i];
            int index = info.IndexOf('\"');

            // Each pass consumes an opening quote and its closing quote, so the line a "x" b "y"
            // yields the keys x, then y.
            while (index > -1)
            {
                info = info.Substring(index + 1);
                index = info.IndexOf('\"');
                if (index > -1)
                {
                    string key = info.Substring(0, index);
                    // A key repeated within a line or across lines is added only once.
                    if (!infos.ContainsKey(key))
                    {
                        infos.Add(key, key);
                    }
                }

                info = info.Substring(index + 1);
                index = info.IndexOf('\"');
            }
        }

        List<string> constLines = new List<string>();
        foreach (var entry in infos)
        {
            constLines.Add("public const string  " + entry.Key + " = \"" + entry.Key + "\";");
        }

        Utils_File.WriteFile(@"E:\", "SingDataKeys.txt", constLines.ToArray(), true);
    }
}
