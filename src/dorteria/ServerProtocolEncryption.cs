using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace dorteria
{
    /// <summary>
    /// The protocol's cipher for the values that the server sends encrypted (the signed key):
    /// AES-256-CBC with the SHA-256 of the shared protocol key (GlobalSetting), the text being
    /// Base64 of the 16-byte IV followed by the cipher text.
    /// </summary>
    public class ServerProtocolEncryption
    {
        static byte[] Key
        {
            get { return SHA256.HashData(Encoding.UTF8.GetBytes(GlobalSetting.ConfigData.ProtocolKey)); }
        }

        /// <summary>The plain text; empty when the text is not a cipher of this key.</summary>
        public static string DecryptString(string encrypted)
        {
            try
            {
                byte[] data = Convert.FromBase64String(encrypted);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Key;
                    byte[] iv = new byte[16];
                    Array.Copy(data, iv, 16);
                    byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), iv);
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
            {
                return string.Empty;
            }
        }
    }
}
