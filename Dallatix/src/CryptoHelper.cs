/*
 * Encrypts and decrypts strings with DES, turning text into Base64 ciphertext and back, with the
 * caller supplying the key and IV bytes. EncryptDes writes the string through a StreamWriter into
 * a CryptoStream over a MemoryStream and Base64-encodes the result. DecryptDes decodes the Base64
 * and reads the plaintext back through a StreamReader. A round trip returns the original text only
 * when both methods get the same key and IV.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;

class CryptoHelper
{
    /// <summary>
    /// 使用DES加密内容
    /// </summary>
    /// <param name="input"></param>
    /// <param name="key"></param>
    /// <param name="iv"></param>
    /// <returns></returns>
    public string EncryptDes(string input, byte[] key, byte[] iv)
    {
        // Null or empty input yields an empty string rather than the encryption of nothing.
        if (string.IsNullOrEmpty(input))
            return string.Empty;
        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
        MemoryStream memoryStream = null;
        CryptoStream cryptoStream = null;
        StreamWriter streamWriter = null;
        string output = string.Empty;
        try
        {
            memoryStream = new MemoryStream();
            cryptoStream = new CryptoStream(memoryStream, DES.CreateEncryptor(key, iv), CryptoStreamMode.Write);
            streamWriter = new StreamWriter(cryptoStream);
            streamWriter.Write(input);
            // Flushing the writer pushes its buffered characters into the cipher before
            // FlushFinalBlock pads and emits the last block; in the other order the tail of the
            // text would be lost.
            streamWriter.Flush();
            cryptoStream.FlushFinalBlock();
            memoryStream.Flush();
            // GetBuffer returns the whole internal array, which can be longer than the data, so
            // only the first Length bytes are encoded.
            output = Convert.ToBase64String(memoryStream.GetBuffer(), 0, Convert.ToInt32(memoryStream.Length, CultureInfo.InvariantCulture));
        }
        finally
        {
            if (streamWriter != null) streamWriter.Close();
            if (cryptoStream != null) cryptoStream.Close();
            if (memoryStream != null) memoryStream.Close();
        }
        return output;
    }

    /// <summary>
    /// 使用DES解密内容
    /// </summary>
    /// <param name="input"></param>
    /// <param name="key"></param>
    /// <param name="iv"></param>
    /// <returns></returns>
    public string DecryptDes(string input, byte[] key, byte[] iv)
    {
        byte[] inputByteArray;
        try
        {
            // Null input and text that isn't valid Base64 both give an empty string instead of an
            // exception.
            inputByteArray = Convert.FromBase64String(input);
        }
        catch (ArgumentNullException)
        {
            return string.Empty;
        }
        catch (FormatException)
        {
            return string.Empty;
        }
        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
        MemoryStream memoryStream = null;
        CryptoStream cryptoStream = null;
        StreamReader streamReader = null;
        string output = string.Empty;
        try
        {
            memoryStream = new MemoryStream(inputByteArray);
            cryptoStream = new CryptoStream(memoryStream, DES.CreateDecryptor(key, iv), CryptoStreamMode.Read);
            streamReader = new StreamReader(cryptoStream);
            // ReadToEnd decrypts the whole ciphertext; a wrong key or IV, or damaged data, raises
            // here, and the catch below leaves output empty.
            output = streamReader.ReadToEnd();
        }
        catch
        {
            if (streamReader != null)
                try
                {
                    streamReader.Close();
                }
                catch { }
            if (cryptoStream != null)
                try
                {
                    cryptoStream.Close();
                }
                catch { }
            if (memoryStream != null)
                try
                {
                    memoryStream.Close();
                }
                catch { }
        }
        return output;
    }
}
