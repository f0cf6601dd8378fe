/*
 * Turns strings into Base64 text and back, using keys derived once, when the class loads, from a
 * fixed password and salt. Encrypt draws a fresh IV on every call, encrypts with AES, and appends
 * an HMAC-SHA256 over the IV plus the ciphertext. Decrypt checks that seal before it decrypts
 * anything. TryDecrypt turns any failure into false.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SYVODEX.Residente.Core.Tools
{
    /// <summary>
    /// AES-256 (CBC) with an HMAC-SHA256 seal, written as Base64 so the result can sit in the
    /// config file: Base64(IV | cifrado | HMAC).
    /// </summary>
    public static class Crypto
    {
        private static readonly byte[] sal = Encoding.UTF8.GetBytes("SYVODEX.Residente.Sal");
        /// <summary>
        /// PBKDF2 with 10000 iterations yields 64 bytes: the first 32 are the AES-256 key and the
        /// last 32 the HMAC key, so the two keys share no bytes.
        /// </summary>
        private static readonly byte[] claves = new Rfc2898DeriveBytes("SYVODEX.Residente.Win", sal, 10000).GetBytes(64);
        private static readonly byte[] claveCifrado = claves.Take(32).ToArray();
        private static readonly byte[] claveSello = claves.Skip(32).ToArray();

        public static string Encrypt(string texto)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = claveCifrado;
                // A random IV per call makes two encryptions of the same text differ.
                aes.GenerateIV();
                byte[] plano = Encoding.UTF8.GetBytes(texto);
                byte[] cifrado;
                using (ICryptoTransform cifrador = aes.CreateEncryptor())
                    cifrado = cifrador.TransformFinalBlock(plano, 0, plano.Length);
                byte[] datos = aes.IV.Concat(cifrado).ToArray();
                return Convert.ToBase64String(datos.Concat(Sello(datos)).ToArray());
            }
        }

        public static string Decrypt(string textoCifrado)
        {
            byte[] todo = Convert.FromBase64String(textoCifrado);
            // The minimum length is a 16-byte IV, at least one 16-byte cipher block and the
            // 32-byte HMAC; anything shorter is rejected before any hashing.
            if (todo.Length < 16 + 16 + 32)
                throw new CryptographicException("El texto cifrado no es válido.");
            byte[] datos = todo.Take(todo.Length - 32).ToArray();
            // The seal is recomputed over everything but the last 32 bytes, so one altered byte in
            // the IV or ciphertext fails here, before decryption.
            if (!Sello(datos).SequenceEqual(todo.Skip(datos.Length)))
                throw new CryptographicException("El texto cifrado no es válido.");
            using (Aes aes = Aes.Create())
            {
                aes.Key = claveCifrado;
                aes.IV = datos.Take(16).ToArray();
                using (ICryptoTransform descifrador = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(descifrador.TransformFinalBlock(datos, 16, datos.Length - 16));
            }
        }

        public static bool TryDecrypt(string textoCifrado)
        {
            try
            {
                // Any exception, including a FormatException from text that isn't Base64, gives
                // false.
                Decrypt(textoCifrado);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static byte[] Sello(byte[] datos)
        {
            using (HMACSHA256 hmac = new HMACSHA256(claveSello))
                return hmac.ComputeHash(datos);
        }
    }
}
