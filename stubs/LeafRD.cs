/*
 * Stand-in for the remote desktop viewer library (namespaces Leaf.RD.Viewer and
 * Leaf.RD.Security), which 003 calls and which can't be had here. Only the members 003 calls:
 *  - ConnOpts: a member's remote desktop connection options, kept in their file
 *    (<UserDataPath>\<UserID>_vncsettings.config) as the text it holds;
 *  - VncAuth.DecryptPasswordFromBytes: the VNC password stored as 8 bytes DES-encrypted with the
 *    fixed VNC key (each key byte bit-reversed, as VNC uses it), up to its first NUL.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using RallaLix.Model;

namespace Leaf.RD.Viewer
{
    public class ConnOpts : IRDCSettings
    {
        private string text = string.Empty;

        public ConnOpts(string fileName)
        {
            Load(fileName);
        }

        public string FileName { get; set; }

        public void Load(string fileName)
        {
            FileName = fileName;
            text = File.ReadAllText(fileName);
        }

        public void Save()
        {
            File.WriteAllText(FileName, text);
        }
    }
}

namespace Leaf.RD.Security
{
    public static class VncAuth
    {
        private static readonly byte[] Key = { 23, 82, 107, 6, 35, 78, 88, 7 };

        public static string DecryptPasswordFromBytes(byte[] encrypted)
        {
            byte[] key = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                byte b = Key[i], r = 0;
                for (int bit = 0; bit < 8; bit++)
                    if ((b & (1 << bit)) != 0)
                        r |= (byte)(0x80 >> bit);
                key[i] = r;
            }
            using (DES des = DES.Create())
            {
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.None;
                byte[] plain = des.CreateDecryptor(key, null).TransformFinalBlock(encrypted, 0, 8);
                int end = Array.IndexOf(plain, (byte)0);
                return Encoding.ASCII.GetString(plain, 0, end < 0 ? plain.Length : end);
            }
        }
    }
}
