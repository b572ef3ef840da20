/*
 * Encrypts and decrypts strings with TripleDES, deriving the key from the MD5 hex string of a
 * passphrase and choosing cipher mode and padding by index into two fixed arrays. Plaintext is
 * first Base64-encoded, zero-padded to a multiple of 8 bytes, encrypted, and Base64-encoded again.
 * Decryption reverses these steps and strips NUL characters before the final decode. Both string
 * methods share one algorithm instance, so its key, mode and padding are overwritten on every
 * call.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class Cryptography
{


    /// <summary>
    /// cindex and pindex select from these arrays by position, e.g. cindex 0 is CBC and pindex 3 is
    /// PKCS7; any index outside 0 to 4 throws.
    /// </summary>
    CipherMode[] cmode = new CipherMode[] { CipherMode.CBC, CipherMode.CFB, CipherMode.CTS, CipherMode.ECB, CipherMode.OFB };
    PaddingMode[] pmode = new PaddingMode[] { PaddingMode.ANSIX923, PaddingMode.ISO10126, PaddingMode.None, PaddingMode.PKCS7, PaddingMode.Zeros };
    SymmetricAlgorithm mCSP = new TripleDESCryptoServiceProvider();
    public Cryptography()
    {
    }

    public string EncryptString(string value, string sKey, int cindex, int pindex)
    {
        string key = Md5(sKey);
        // The first 24 hex characters become 24 UTF-8 bytes, the 192-bit key size TripleDES takes.
        key = key.Substring(0, 24);
        mCSP.Key = Encoding.UTF8.GetBytes(key);
        // Base64 text never contains a NUL character, which lets DecryptString remove the zero
        // padding by deleting every NUL.
        value = Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        mCSP.Mode = cmode[cindex];
        mCSP.Padding = pmode[pindex];
        mCSP.GenerateIV();
        ICryptoTransform ct = mCSP.CreateEncryptor();
        byte[] bytIn = padding(Encoding.UTF8.GetBytes(value));
        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
        cs.Write(bytIn, 0, bytIn.Length);
        cs.FlushFinalBlock();
        cs.Close();
        return Convert.ToBase64String(ms.ToArray());
    }
    public string DecryptString(string value, string sKey, int cindex, int pindex)
    {
        string key = Md5(sKey);
        key = key.Substring(0, 24);
        mCSP.Key = Encoding.UTF8.GetBytes(key);
        mCSP.Mode = cmode[cindex];
        mCSP.Padding = pmode[pindex];
        mCSP.GenerateIV();
        ICryptoTransform cSDecrypt = mCSP.CreateDecryptor();
        byte[] Buffer = Convert.FromBase64String(value);
        Console.WriteLine(Encoding.UTF8.GetString(Buffer));
        MemoryStream fMemStreamDecry = new MemoryStream();
        CryptoStream fCSt = new CryptoStream(fMemStreamDecry, cSDecrypt, CryptoStreamMode.Write);
        fCSt.Write(Buffer, 0, Buffer.Length);
        fCSt.FlushFinalBlock();
        fCSt.Close();
        string str = Encoding.UTF8.GetString(fMemStreamDecry.ToArray());
        str = upPadding(str);
        str = Encoding.UTF8.GetString(Convert.FromBase64String(str));
        return str;
    }

    /** 
     * MD5加密字符串
     * @param string $str
     * @return string
     */
    public static string Md5(string str)
    {
        string md5str = "";
        MD5 m5 = MD5.Create();
        byte[] s = m5.ComputeHash(Encoding.UTF8.GetBytes(str));
        for (int i = 0; i < s.Length; i++)
        {
            // Format "X" writes each byte as one or two uppercase hex digits with no leading zero,
            // so the result is between 16 and 32 characters long.
            md5str += s[i].ToString("X");
        }
        return md5str.ToLower();
    }

    static byte[] padding(byte[] source)
    {
        int strLen = source.Length;
        // Rounds the length up to whole 8-byte blocks, e.g. 13 bytes become 16, and the extra
        // bytes stay zero as in any new array.
        int num = strLen / 8;
        if ((strLen % 8) > 0)
        {
            num++;
        }
        byte[] newsource = new byte[num * 8];
        for (int i = 0; i < strLen; i++)
        {
            newsource[i] = source[i];
        }
        for (int i = strLen; i < num * 8 - strLen; i++)
        {
            newsource[i] = System.Convert.ToByte('\x00');
        }
        return newsource;
    }
    string upPadding(string p)
    {
        return p = p.Replace("\x00", "");
    }
}
