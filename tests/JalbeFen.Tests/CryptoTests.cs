/*
 * Exercises the program's crypto helpers and its id generator directly: RSACryptoService2's
 * chunked RSA encryption and AES decryption, EncryptAndDecryptHelper.Decryt, and IdWorker under
 * parallel load. Each case builds its expected value with the .NET crypto classes.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using YiArticle.Tools;
using Xunit;

namespace JalbeFen.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void EncryptsLongTextForThePrivateKey()
        {
            using RSA keys = RSA.Create(1024);
            // 21 characters of 3 UTF-8 bytes each, repeated 60 times, make 3780 bytes, far more
            // than the 117 bytes a single PKCS#1 v1.5 block of a 1024-bit key can hold.
            string text = string.Concat(Enumerable.Repeat("这是一篇很长的中文文章，用来检查分块加密。", 60));

            string encrypted = new RSACryptoService2(null, keys.ToXmlString(false)).Encrypt(text);

            byte[] data = Convert.FromBase64String(encrypted);
            // Each ciphertext block is KeySize/8 = 128 bytes. The bytes are joined before UTF-8
            // decoding, so a block boundary inside a character does no harm.
            int block = keys.KeySize / 8;
            Assert.True(data.Length > block);
            using MemoryStream plain = new MemoryStream();
            for (int i = 0; i < data.Length; i += block)
            {
                plain.Write(keys.Decrypt(data.AsSpan(i, block).ToArray(), RSAEncryptionPadding.Pkcs1));
            }
            Assert.Equal(text, Encoding.UTF8.GetString(plain.ToArray()));
        }

        [Fact]
        public void AesDecryptReadsWhatWasEncryptedWithTheKey()
        {
            string key = RSACryptoService2.initAESKey();
            Assert.NotEqual(key, RSACryptoService2.initAESKey());

            using Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(key);
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes("{\"msg\":\"成功\"}"), aes.IV);

            // AesDecrypt is expected to read Base64 of the IV followed by the CBC ciphertext.
            Assert.Equal("{\"msg\":\"成功\"}", RSACryptoService2.AesDecrypt(Convert.ToBase64String(aes.IV.Concat(cipher).ToArray()), key));
        }

        [Fact]
        public void DecrytReversesTheProgramKey()
        {
            byte[] key = Encoding.UTF8.GetBytes("JalbeFen@2017");
            byte[] plain = Encoding.UTF8.GetBytes("http://localhost:8017/api/检测");
            // Each plain byte plus the key byte at i mod the key length, wrapped to a byte,
            // written as two hex digits; for example 0xF0 + 0x20 gives 0x10, written "10".
            string hex = string.Concat(plain.Select((b, i) => ((byte)(b + key[i % key.Length])).ToString("x2")));

            Assert.Equal("http://localhost:8017/api/检测", EncryptAndDecryptHelper.Decryt(hex));
            Assert.Throws<FormatException>(() => EncryptAndDecryptHelper.Decryt("0p"));
        }

        [Fact]
        public void IdWorkerGivesNoDuplicatesAcrossThreads()
        {
            ConcurrentBag<long> ids = new ConcurrentBag<long>();
            Parallel.For(0, 8, _ =>
            {
                for (int i = 0; i < 5000; i++)
                {
                    ids.Add(IdWorker.Instance.nextId());
                }
            });

            // 8 workers times 5000 calls make 40000 ids, and all of them must be distinct.
            Assert.Equal(40000, ids.Distinct().Count());
        }
    }
}
