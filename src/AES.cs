/*
 * Encrypts and decrypts byte arrays with AES, using a key built from the UTF-16 bytes of KEY and
 * one IV shared by both methods, so Decrypt reverses Encrypt only with the same KEY. Input bytes
 * are read as UTF-16 text and stored as UTF-8 text inside the ciphertext, then turned back into
 * UTF-16 bytes on decryption.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class AES {
    private const string KEY = "CHANGEME";
    private static readonly byte[] IV = new byte[16];

    
    public static byte[] Encrypt(byte[] source) {
        using(Aes aesAlgorithm = Aes.Create()) {
            // UTF-16 gives two bytes per character, so KEY must have 8, 12 or 16 characters to
            // form a valid AES key length.
            aesAlgorithm.Key = Encoding.Unicode.GetBytes(KEY);
            aesAlgorithm.IV = IV;

            ICryptoTransform encryptor = aesAlgorithm.CreateEncryptor(
                aesAlgorithm.Key, aesAlgorithm.IV);

            using (var ms = new MemoryStream()) {
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write)) { 
                    using(var sw = new StreamWriter(cs)) {
                        sw.Write(Encoding.Unicode.GetString(source));
                    }

                    // Runs after the writer is disposed, which flushes the final padded block into
                    // ms first.
                    return ms.ToArray();
                }
            }
        }
    }

    public static byte[] Decrypt(byte[] source) {
        using(Aes aesAlgorithm = Aes.Create()) {
            aesAlgorithm.Key = Encoding.Unicode.GetBytes(KEY);
            aesAlgorithm.IV = IV;

            ICryptoTransform decryptor = aesAlgorithm.CreateDecryptor(
                aesAlgorithm.Key, aesAlgorithm.IV);

            using (var ms = new MemoryStream(source)) {
                using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read)) {
                    using(var sw = new StreamReader(cs)) {
                        return Encoding.Unicode.GetBytes(sw.ReadToEnd());
                    }
                }
            }
        }
    }
}
