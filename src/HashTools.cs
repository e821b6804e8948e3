/*
 * Static helpers that hash bytes or UTF-8 text with MD5 and render results as hex or Base64; the
 * string overloads chain GenMD5 into GenHEX, giving a 32-character uppercase hex digest.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System;

public class HashTools
{
    public static byte[] GenMD5(byte[] source)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] md5data = md5.ComputeHash(source);
        return md5data;
    }

    public static byte[] GenMD5(string source)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        // Text is encoded as UTF-8 before hashing, so equal strings give equal 16-byte digests.
        byte[] md5data = md5.ComputeHash(Encoding.UTF8.GetBytes(source));
        return md5data;
    }

    public static string GenMD5String(byte[] source)
    {
        return GenHEX(GenMD5(source));
    }

    public static string GenMD5String(string source)
    {
        return GenHEX(GenMD5(source));
    }

    public static string GenHEX(byte[] source)
    {
        string hex = BitConverter.ToString(source);
        hex = hex.Replace("-", string.Empty);
        return hex;
    }

    /// <summary>
    /// With replace false the dashes stay: bytes 0x0A, 0xFF give 0A-FF rather than 0AFF.
    /// </summary>
    public static string GenHEX(byte[] source, bool replace)
    {
        string hex = BitConverter.ToString(source);
        if (replace)
        {
            hex = hex.Replace("-", string.Empty);
        }
        return hex;
    }

    public static string GenBase64(byte[] source)
    {
        return Convert.ToBase64String(source);
    }
}
