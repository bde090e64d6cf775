/*
 * Converts a hex string back to text: each pair of hex digits becomes a byte, the key byte at the
 * same position (cycling through the key) is subtracted, and the bytes are decoded as UTF-8.
 */
using System;
using System.Text;

namespace YiArticle.Tools
{
    /// <summary>
    /// 程序内字符串的解密：密文为十六进制，每个字节减去密钥对应字节即得 UTF-8 明文
    /// </summary>
    public static class EncryptAndDecryptHelper
    {
        private const string Key = "JalbeFen@2017";

        public static string Decryt(string hexText)
        {
            byte[] key = Encoding.UTF8.GetBytes(Key);
            // An odd length throws here; a pair that is not hex makes Convert.ToByte throw
            // FormatException.
            if (hexText.Length % 2 != 0)
            {
                throw new FormatException("密文长度错误");
            }
            byte[] data = new byte[hexText.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                byte b = Convert.ToByte(hexText.Substring(i * 2, 2), 16);
                // The byte cast wraps the subtraction modulo 256, so a cipher byte smaller than
                // the key byte still yields a byte, e.g. 0x05 minus 0x10 gives 0xF5.
                data[i] = (byte)(b - key[i % key.Length]);
            }
            return Encoding.UTF8.GetString(data);
        }
    }
}
