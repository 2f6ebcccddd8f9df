/*
 * Wraps DES to turn text into Base64 ciphertext and back, using a key and IV fixed in the class.
 * Encode and Decode therefore round-trip only with each other. Text passes through stream writers
 * and readers layered around a CryptoStream.
 */
namespace GoldTrader
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    class Encrypt
    {
        public class DES
        {
            const string KEY_64 = "CHANGEME";
            const string IV_64 = "CHANGEME";

            public static string Encode(string data)
            {
                byte[] byKey = System.Text.Encoding.ASCII.GetBytes(KEY_64);
                byte[] byIV = System.Text.Encoding.ASCII.GetBytes(IV_64);
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                CryptoStream cst = new CryptoStream(ms, cryptoProvider.CreateEncryptor(byKey, byIV), CryptoStreamMode.Write);

                System.IO.StreamWriter sw = new System.IO.StreamWriter(cst);
                sw.Write(data);
                sw.Flush();
                // FlushFinalBlock pads the data and writes the last 8-byte block; without it, the
                // ciphertext would be cut short.
                cst.FlushFinalBlock();
                sw.Flush();
                // GetBuffer can return more bytes than were written, so only the first Length
                // bytes are encoded.
                return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
            }

            public static string Decode(string data)
            {
                byte[] byKey = System.Text.Encoding.ASCII.GetBytes(KEY_64);
                byte[] byIV = System.Text.Encoding.ASCII.GetBytes(IV_64);
                byte[] byEnc;
                try
                {
                    byEnc = Convert.FromBase64String(data);
                }
                catch
                {
                    // Malformed Base64 input returns an empty string instead of throwing.
                    return "";
                }
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
                System.IO.MemoryStream ms = new System.IO.MemoryStream(byEnc);
                CryptoStream cst = new CryptoStream(ms, cryptoProvider.CreateDecryptor(byKey, byIV), CryptoStreamMode.Read);
                System.IO.StreamReader sr = new System.IO.StreamReader(cst);
                return sr.ReadToEnd();
            }
        }
    }
}
