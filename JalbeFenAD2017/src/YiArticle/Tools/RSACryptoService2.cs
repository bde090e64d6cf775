/*
 * Client side of an encrypted exchange. Encrypt splits UTF-8 text into chunks that each fit one
 * PKCS#1 v1.5 block of the public key and joins their ciphertexts into one Base64 string.
 * initAESKey makes a random 32-character key and AesDecrypt opens a reply whose first 16 bytes are
 * the IV; because the key's 32 ASCII characters become 32 key bytes, the cipher is AES-256.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace YiArticle.Tools
{
    /// <summary>
    /// 请求加密：RSA 公钥（.NET XML 格式）分块加密正文和 AES 密钥；
    /// 服务器用客户端的 AES 密钥加密应答（AES-256-CBC，Base64(IV + 密文)）。
    /// </summary>
    public class RSACryptoService2
    {
        private readonly RSA publicRsa;

        /// <param name="privateKey">客户端不持有私钥，传 null</param>
        /// <param name="publicKey">服务器的公钥</param>
        public RSACryptoService2(string privateKey, string publicKey)
        {
            // privateKey is never read; only the public key is loaded, so this object can encrypt
            // but not decrypt with RSA.
            publicRsa = RSA.Create();
            publicRsa.FromXmlString(publicKey);
        }

        /// <summary>
        /// 用公钥加密任意长度的文本，返回 Base64
        /// </summary>
        public string Encrypt(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            // PKCS#1 v1.5 padding takes 11 bytes of each block, so a 2048-bit key carries 256 − 11
            // = 245 plain bytes; 600 bytes become blocks of 245, 245 and 110, each encrypting to
            // 256 bytes, 768 in all.
            int blockSize = publicRsa.KeySize / 8 - 11;
            using (MemoryStream output = new MemoryStream())
            {
                // Chunks split bytes, not characters, so a multi-byte character may span two
                // blocks and the receiver must join every decrypted block before decoding; empty
                // text yields no block and an empty string.
                for (int offset = 0; offset < data.Length; offset += blockSize)
                {
                    byte[] block = new byte[Math.Min(blockSize, data.Length - offset)];
                    Buffer.BlockCopy(data, offset, block, 0, block.Length);
                    byte[] encrypted = publicRsa.Encrypt(block, RSAEncryptionPadding.Pkcs1);
                    output.Write(encrypted, 0, encrypted.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// 生成新的随机 AES 密钥（32 个字母数字）
        /// </summary>
        public static string initAESKey()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            byte[] random = new byte[32];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(random);
            }
            StringBuilder key = new StringBuilder();
            foreach (byte b in random)
            {
                // Each random byte picks a character by remainder, e.g. byte 200 gives 200 − 186 =
                // 14, the letter O.
                key.Append(chars[b % chars.Length]);
            }
            return key.ToString();
        }

        /// <summary>
        /// 用 AES 密钥解密服务器的应答
        /// </summary>
        public static string AesDecrypt(string cipherText, string key)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            {
                // Aes accepts only 16, 24 or 32 key bytes and throws otherwise; a key from
                // initAESKey gives 32.
                aes.Key = Encoding.UTF8.GetBytes(key);
                // BlockSize is 128 bits, so the first 16 decoded bytes are the IV and the rest is
                // ciphertext.
                byte[] iv = new byte[aes.BlockSize / 8];
                Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    // A wrong key or damaged data usually fails the PKCS7 padding check and throws
                    // CryptographicException.
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
