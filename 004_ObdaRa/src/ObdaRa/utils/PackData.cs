/*
 * Turns four fields into a pipe-separated "key=value" string encrypted with the symmetric password
 * from Settings.Default.CryptPswd, and UnpackData reverses this back into an instance. Failed
 * decryption or an empty result gives an instance with default field values. PackPswd only carries
 * a password string.
 */
using System;
using RallaLix.Model.utils;
using RallaLix.Model.Properties;

namespace ObdaRa.Utils
{
    public class PackPswd
    {
        public string Pswd = string.Empty;

        public PackPswd() { }
        public PackPswd(string pswd) { Pswd = pswd; }
    }

    public class PackData
    {
        public string Type = string.Empty;
        public string Main = string.Empty;
        public int Id = 0;
        public string Trial = string.Empty;

        /// <summary>
        /// Only Type is checked, so Main, Id and Trial play no part in emptiness.
        /// </summary>
        public bool IsEmpty { get { return StringUtils.IsEmpty(Type); } }
        

        public string packData()
        {
            string str = string.Format("type={0}|main={1}|id={2}|trial={3}", 
                Type, Main, Id, Trial);
            // UnpackData decrypts with the same setting, so changing CryptPswd makes earlier
            // packed strings unreadable.
            return Crypt.Encrypt_Symmetric(str, Settings.Default.CryptPswd);
        }

        public static PackData UnpackData(string data)
        {
            PackData pd = new PackData();

            string str = string.Empty;
            try
            {
                str = Crypt.Decrypt_Symmetric(data, Settings.Default.CryptPswd);
            }
            catch (Exception)
            {
                // A decryption exception gives an instance with defaults instead of being thrown.
                return pd;
            }

            if (StringUtils.IsEmpty(str))
                return pd;

            string[] strs = str.Split(new char[]{'|'});
            // Text with no '|' leaves every field at its default.
            if (strs.Length > 1)
            {
                foreach (string s in strs)
                {
                    if (s.StartsWith("type="))
                        pd.Type = s.Replace("type=", "");
                    if (s.StartsWith("main="))
                        pd.Main = s.Replace("main=", "");
                    // Convert.ToInt32 throws FormatException on a non-numeric id, and nothing here
                    // catches it.
                    if (s.StartsWith("id="))
                        pd.Id = Convert.ToInt32(s.Replace("id=", ""));
                    if (s.StartsWith("trial="))
                        pd.Trial = s.Replace("trial=", "");
                }
                
            }
            return pd;
        }
    }
}
