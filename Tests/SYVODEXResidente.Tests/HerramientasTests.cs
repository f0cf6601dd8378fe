/*
 * Tests the encryption helper, the error log and the zip helper directly, with no windows or
 * services involved. The assembly attribute turns off parallel runs for the whole test assembly.
 * This makes tests that share the config file, open forms and the log file run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using SYVODEX.Residente.Core;
using SYVODEX.Residente.Core.Tools;
using SYVODEX.Residente.Win.Tools;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYVODEX.Residente.Tests
{
    public class HerramientasTests
    {
        [Fact]
        public void CryptoDevuelveLoQueCifroYRechazaLoQueNoCifro()
        {
            string cifrado = Crypto.Encrypt("farmacia1");
            Assert.NotEqual("farmacia1", cifrado);
            Assert.True(Crypto.TryDecrypt(cifrado));
            Assert.Equal("farmacia1", Crypto.Decrypt(cifrado));

            // Plain text isn't valid Base64, so decryption fails before the seal check.
            Assert.False(Crypto.TryDecrypt("farmacia1"));
            // Input that is well formed and long enough but carries no matching seal is rejected.
            Assert.False(Crypto.TryDecrypt(Convert.ToBase64String(new byte[64])));
            char[] alterado = cifrado.ToCharArray();
            // Changing character 10 alters a byte inside the first 16, the IV, so the seal check
            // must catch it.
            alterado[10] = alterado[10] == 'A' ? 'B' : 'A';
            Assert.False(Crypto.TryDecrypt(new string(alterado)));
        }

        [Fact]
        public void LogEscribeLaExcepcionEnSuArchivo()
        {
            Log.Instance.EscribirLog(new InvalidOperationException("falla de prueba"));
            string archivo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "error." + DateTime.Now.ToString("yyyyMMdd") + ".log");
            string texto = File.ReadAllText(archivo);
            Assert.Contains("falla de prueba", texto);
            Assert.Contains("System.InvalidOperationException", texto);
        }

        [Fact]
        public void ZipGuardaLosArchivosYRechazaNivelOArchivoInvalido()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(carpeta);
            string uno = Path.Combine(carpeta, "uno.log");
            string dos = Path.Combine(carpeta, "dos.log");
            File.WriteAllText(uno, "primero");
            File.WriteAllText(dos, "segundo");

            // Level 9 is accepted, and the entries keep the files' bare names in the order the
            // files were given.
            string zip = CompresionHelper.Zip(new List<string> { uno, dos }, carpeta, 9);
            using (ZipFile archivo = new ZipFile(zip))
            {
                Assert.Equal(new[] { "uno.log", "dos.log" }, archivo.Cast<ZipEntry>().Select(e => e.Name));
                using (StreamReader lector = new StreamReader(archivo.GetInputStream(archivo.GetEntry("dos.log"))))
                    Assert.Equal("segundo", lector.ReadToEnd());
            }

            // Level 10 is rejected with this message, so the accepted range ends at 9.
            Assert.Equal("Tasa de compresión no válida.", Assert.Throws<ArgumentException>(() => CompresionHelper.Zip(new List<string> { uno }, carpeta, 10)).Message);
            string falta = Path.Combine(carpeta, "falta.log");
            // A missing file is reported by its full path in the exception message.
            Assert.Contains(falta, Assert.Throws<ArgumentException>(() => CompresionHelper.Zip(new List<string> { uno, falta }, carpeta, 5)).Message);
        }
    }
}
