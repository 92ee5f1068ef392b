/*
 * Wraps RijndaelManaged for AES in CBC mode with PKCS7 padding. Init256 must run first to set the
 * key. AESEncrypt256 then turns UTF-8 text into Base64, and AESDecrypt256 reverses it.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System;
using System.Text;
namespace MyUtil.AESENC
{
    public class AES
    {
        private RijndaelManaged aes = new RijndaelManaged();
        private string KEY = string.Empty;

	    public AES ()
	    {
	    }

        public void Init256(string key)
        {
            this.KEY = key;

            // The key string must encode to 16, 24 or 32 UTF-8 bytes or the Key setter throws.
            // Only 32 bytes keeps the 256-bit size set here.
            aes.KeySize = 256;
            aes.BlockSize = 128;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // Encoding must be consistant with encoding when sending/consuming client requests semi-arbitrarily, 
            // suggest ASCII
            this.aes.Key = System.Text.Encoding.UTF8.GetBytes(this.KEY);

            // The IV is always 16 zero bytes, so decryption needs only the same key.
            this.aes.IV = new byte[16];
        }

        public string AESEncrypt256(string Input)
        {
            ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
            byte[] xBuff = null;

            using(MemoryStream ms = new MemoryStream()){
                using(CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write)){
                    byte[] xXml = Encoding.UTF8.GetBytes(Input);
                    cs.Write(xXml, 0, xXml.Length);
                }

                // ToArray runs after the CryptoStream is disposed, because disposing writes the
                // final padded block; reading earlier would lose it.
                xBuff = ms.ToArray();
            }


            string Output = System.Convert.ToBase64String(xBuff);

            return Output;
        }

        public string AESDecrypt256(string Input)
        {
            ICryptoTransform decryptor = this.aes.CreateDecryptor();
            byte[] xBuff = null;

            using(MemoryStream ms = new MemoryStream()){
                using(CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write)){
                    // Input that is not Base64 throws FormatException, and a wrong key normally
                    // fails the padding check with CryptographicException.
                    byte[] xXml = Convert.FromBase64String(Input);
                    cs.Write(xXml, 0, xXml.Length);
                }

                xBuff = ms.ToArray();
            }

            string Output = Encoding.UTF8.GetString(xBuff);

            return Output;
        }
    }
}
