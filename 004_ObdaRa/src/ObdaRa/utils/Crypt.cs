/*
 * Encrypts and decrypts strings with Rijndael and hashes passwords with SHA-1, returning bytes as
 * text through StringUtils.FromByteArrayToX2. The password overloads derive a 16-byte key and
 * delegate to the byte-key overloads, so encrypt and decrypt agree when given the same password.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace ObdaRa.Utils
{
    public class Crypt
    {
        public static string GetHash_SHA1(string password)
        {
            System.Security.Cryptography.SHA1 md5 = System.Security.Cryptography.SHA1.Create();
            // The input is trimmed first, so "abc" and " abc " give the same hash.
            Byte[] Hi = md5.ComputeHash(Encoding.UTF8.GetBytes(password.Trim()));
            return RallaLix.Model.utils.StringUtils.FromByteArrayToX2(Hi);
        }

        public static string Encrypt_Symmetric(string data, byte[] key)
        {
            UTF8Encoding encoder = new UTF8Encoding();
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            byte[] encryptedData, plainText;
            // Decrypt_Symmetric builds the same 16-byte IV; both must match for a round trip.
            byte[] iv = new byte[16];
            ICryptoTransform encryptor = rijndaelCipher.CreateEncryptor(key, iv);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            plainText = encoder.GetBytes(data);
            cryptoStream.Write(plainText, 0, plainText.Length);
            // This writes the padded final block; without it the last block would be missing from
            // the output.
            cryptoStream.FlushFinalBlock();
            encryptedData = memoryStream.ToArray();
            return RallaLix.Model.utils.StringUtils.FromByteArrayToX2(encryptedData);
        }

        public static string Encrypt_Symmetric(string data, string password)
        {
            // PasswordDeriveBytes with a null salt returns the same 16 bytes for the same
            // password.
            return Encrypt_Symmetric(data, new PasswordDeriveBytes(password, null).GetBytes(16));
        }

        public static string Decrypt_Symmetric(string data, string password)
        {
            return Decrypt_Symmetric(data, new PasswordDeriveBytes(password, null).GetBytes(16));
        }        

        public static string Decrypt_Symmetric(string data, byte[] key)
        {
            UTF8Encoding encoder = new UTF8Encoding();
            RijndaelManaged rijndaelCipher = new RijndaelManaged();

            byte[] encryptedData, plainText;
            byte[] iv = new byte[16];
            ICryptoTransform decryptor = rijndaelCipher.CreateDecryptor(key, iv);
            encryptedData = RallaLix.Model.utils.StringUtils.ToByteArrayFromX2(data);
            MemoryStream memoryStream = new MemoryStream(encryptedData);
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            // Padding only shrinks the ciphertext, so this buffer is large enough. For example, 5
            // plaintext bytes give 16 ciphertext bytes, so 11 zero bytes remain after the read
            // loop and are decoded before RemoveEndOfStr.
            plainText = new byte[encryptedData.Length];
            int read = 0, count;
            while ((count = cryptoStream.Read(plainText, read, plainText.Length - read)) > 0)
                read += count;
            return RallaLix.Model.utils.StringUtils.RemoveEndOfStr(encoder.GetString(plainText));
        }

    }
}
