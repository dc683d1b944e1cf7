/*
 * String helpers for AES-CBC encryption with PKCS7 padding and Base64 output, the matching
 * decryption, and an MD5 hex digest. Encrypt and Decrypt size the key the same way and use the
 * same iv constant. Text therefore round-trips only when both calls get the same key. If no key is
 * passed, the iv string also serves as the key.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
public class JHCodeUtil  {
    const String iv = "CHANGE_ME_16CHAR";

    public JHCodeUtil()
    {

    }
    /// <summary>  
    /// AES加密  
    /// </summary>  
    /// <param name="toEncrypt">需要加密的字符串</param>  
    /// <param name="key">密钥，最大支持32位</param>  
    /// <returns>密文字符串</returns>  
    public static string Encrypt(string toEncrypt, String key = iv) {
        byte[] keyArray = Encoding.UTF8.GetBytes(key);
        // For example, a 10-byte key gets six zero bytes to reach 16, and a 20-byte key is padded
        // to 24.
        Array.Resize(ref keyArray, keyArray.Length <= 16 ? 16 : keyArray.Length <= 24 ? 24 : 32);//key补零到16/24/32字节(AES密钥长度)，超出32截断
        // The IV is the iv constant whatever key is passed, and AES needs it to be 16 bytes, so iv
        // must stay 16 UTF-8 bytes.
        byte[] ivArray = Encoding.UTF8.GetBytes(iv);
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.IV = ivArray;
        rDel.Mode = CipherMode.CBC;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        string result = Convert.ToBase64String(resultArray, 0, resultArray.Length);
        return result;

    }

    /// <summary>  
    /// AES解密  
    /// </summary>  
    /// <param name="toDecrypt">需要解密的字符串</param>  
    /// <param name="key">密钥，最大支持32位，必須和加密時的key一致</param>  
    /// <returns>明文字符串</returns>  
    public static string Decrypt(string toDecrypt, String key = iv) {
        byte[] keyArray = Encoding.UTF8.GetBytes(key);
        Array.Resize(ref keyArray, keyArray.Length <= 16 ? 16 : keyArray.Length <= 24 ? 24 : 32);//key补零到16/24/32字节(AES密钥长度)，超出32截断
        byte[] ivArray = Encoding.UTF8.GetBytes(iv);
        // Input must be Base64 produced by Encrypt with the same key. Bad input can throw from
        // FromBase64String or TransformFinalBlock, and nothing here catches it.
        byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.IV = ivArray;
        rDel.Mode = CipherMode.CBC;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        string result = Encoding.UTF8.GetString(resultArray);

        //去掉里面的空字符;
        result = result.Replace("\0", string.Empty);

        return result;
    }

    /// <summary>
    /// Unlike HttpUtil.md5, this hashes bytes from Encoding.Default rather than UTF-8, so non-ASCII
    /// input may give a different digest. It returns "0" if hashing throws.
    /// </summary>
    public static string MD5(string password)

    {

        byte[] textBytes = System.Text.Encoding.Default.GetBytes(password);

        try
        {
            System.Security.Cryptography.MD5CryptoServiceProvider cryptHandler;

            cryptHandler = new System.Security.Cryptography.MD5CryptoServiceProvider();

            byte[] hash = cryptHandler.ComputeHash(textBytes);

            string ret = "";

            foreach (byte a in hash)
            {

                // Bytes below 16 get a leading zero so each byte is two hex digits; for example,
                // 10 becomes "0a".
                if (a < 16)

                    ret += "0" + a.ToString("x");

                else

                    ret += a.ToString("x");

            }

            return ret;

        }

        catch

        {

            Debug.Log("MD5加密錯誤");

            return "0";

        }

    }

}
