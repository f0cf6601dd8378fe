/*
 * Network helpers: a reachability probe against configured URLs and a file download with retries.
 * Both sleep after each failure, so callers' retry loops are spaced out.
 */
using System;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.Threading;

namespace SYVODEX.Residente.Win.Tools
{
    public class Internet
    {
        /// <summary>
        /// indice picks one entry of the comma-separated UrlToCheckInternet setting, and the splash
        /// form passes 0 to 4. Any failure, including an index past the end of the list, waits two
        /// seconds and returns false.
        /// </summary>
        public static bool CheckForInternetConnection(int indice)
        {
            try
            {
                using (var client = new WebClient())
                using (var stream = client.OpenRead(System.Configuration.ConfigurationManager.AppSettings["UrlToCheckInternet"].ToString().Split(',')[indice]))
                {
                    stream.Close();
                    stream.Dispose();

                }
                return true;
            }
            catch
            {
                Stopwatch watch = Stopwatch.StartNew();
                Thread.Sleep(2000);
                watch.Stop();
                return false;
            }
        }

        public static string DescargarArchivo(string url)
        {
            try
            {
                Consola output = Consola.Instance;

                if (url.Length == 0)
                {
                    output.Add("URL de descarga vacia");
                    return "";
                }
                output.Add("Descargando archivo " + url);
                int length = 0;
                // The target is a random name in the user temp folder that keeps the URL's
                // extension, so an installer URL ending in ".exe" yields a temp ".exe".
                var fileName = Path.GetTempPath() + Path.GetRandomFileName() + Path.GetExtension(url);
                do
                {
                    if (DownloadFile(url, fileName))
                        break;
                }
                while (++length < 5);
                // There are up to five attempts, and each failed one waits five seconds. The
                // result is judged only by whether the file exists afterwards.
                if (!File.Exists(fileName.ToString()))
                    throw new Exception("Se intento descargar el archivo 5 veces pero no pudo ser descargado");
                return fileName;
            }
            catch
            {
                throw;
            }
        }

        private static Boolean DownloadFile(String url, String fileName)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(url, fileName);
                }
                return true;
            }
            catch { 
                Stopwatch watch = Stopwatch.StartNew();
                Thread.Sleep(5000);
                watch.Stop();
                return false;
            }
        }
    }
}
