/*
 * Provides two ciphers. Encrypt/Decrypt run DES over UTF-16 text and use Base64 as the string
 * form. TextEncrypt/TextDecrypt XOR raw bytes with a repeating key. The DES provider, key and IV
 * are built once from static strings on the first call and shared by every later call.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System;

public class Utils_Decrypt
{
    private static string EncryptKey = "XXXX";
    private static string KeyIV = "XXXXXXXXXX";

    private static DESCryptoServiceProvider descsp;

    private static byte[] key;
    private static byte[] keyIV;

    private static void InitDESCryptoServiceProvider()
    {
        descsp = new DESCryptoServiceProvider();

        // The key and IV bytes come from UTF-16 encoding, matching the encoding used for the text.
        key = System.Text.Encoding.Unicode.GetBytes(EncryptKey);
        keyIV = System.Text.Encoding.Unicode.GetBytes(KeyIV);
    }

    public static string Encrypt(string str, string encryptKey)
    {
        if (descsp == null)
        {
            InitDESCryptoServiceProvider();
        }

        byte[] temp = System.Text.Encoding.Unicode.GetBytes(str);

        MemoryStream m_stream = new MemoryStream();

        CryptoStream m_cstream = new CryptoStream(m_stream, descsp.CreateEncryptor(key, keyIV), CryptoStreamMode.Write);

        m_cstream.Write(temp, 0, temp.Length);
        // FlushFinalBlock writes the last padded block; without it, the output would lose its
        // tail.
        m_cstream.FlushFinalBlock();

        return System.Convert.ToBase64String(m_stream.ToArray());
    }

    public static string Decrypt(string str, string encryptKey)
    {
        if (descsp == null)
        {
            InitDESCryptoServiceProvider();
        }

        // Non-Base64 input or a wrong block makes this throw, so callers must catch, as
        // ReadAllLinesAndDecode does.
        byte[] temp = System.Convert.FromBase64String(str);
        MemoryStream m_stream = new MemoryStream();

        CryptoStream m_cstream = new CryptoStream(m_stream, descsp.CreateDecryptor(key, keyIV), CryptoStreamMode.Write);

        m_cstream.Write(temp, 0, temp.Length);
        m_cstream.FlushFinalBlock();

        return System.Text.Encoding.Unicode.GetString(m_stream.ToArray());
    }

    /// <summary>
    /// 文字加密
    /// </summary>
    /// <param name="data"></param>
    /// <param name="secretKey"></param>
    /// <returns></returns>
    public static byte[] TextEncrypt(byte[] data, string secretKey)
    {
        // Each byte i is XORed with key byte i mod key length, in place, and the same array is
        // returned. Example: with a 3-byte key, byte 4 uses key byte 1. Applying it twice restores
        // the data, which is why TextDecrypt is identical.
        byte[] secretBytes = System.Text.Encoding.UTF8.GetBytes(secretKey);

        for (int i = 0; i < data.Length; ++i)
        {
            data[i] ^= secretBytes[i % secretBytes.Length];
        }

        return data;
    }

    public static byte[] TextDecrypt(byte[] data, string secretKey)
    {
        byte[] secretBytes = System.Text.Encoding.UTF8.GetBytes(secretKey);

        for (int i = 0; i < data.Length; ++i)
        {
            data[i] ^= secretBytes[i % secretBytes.Length];
        }

        return data;
    }

    /// <summary>
    /// Returns the stored key whatever SourceKey holds.
    /// </summary>
    public static string GetKeyInString(string SourceKey)//取得加密金鑰
    {
        return EncryptKey;
    }
}
