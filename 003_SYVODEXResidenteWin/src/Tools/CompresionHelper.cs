/*
 * Packs a list of existing files into a new zip archive in a given folder and returns the
 * archive's full path. All arguments are checked before anything is written. Each file is then
 * read whole, its CRC-32 and size are set on its entry, and its bytes are written right after that
 * entry.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

namespace SYVODEX.Residente.Win.Tools
{
    public class CompresionHelper
    {
        public static string Zip(List<string> filesToZip, string path, int compression)
        {
            try
            {
                // SharpZipLib accepts levels 0 (store only) to 9 (best), so anything else is
                // rejected before any file is created.
                if (compression < 0 || compression > 9) throw new ArgumentException("Tasa de compresión no válida.");

                if (!Directory.Exists(path))
                    throw new ArgumentException("El directorio de compresión " + path + " no existe.");

                foreach (string archivo in filesToZip)
                    if (!File.Exists(archivo))
                        throw new ArgumentException(string.Format("El archivo {0} no existe", archivo));

                Crc32 crc = new Crc32();
                // The archive name is DateTime.Now.Ticks plus ".zip", placed directly inside path.
                string fileZip = Path.Combine(path, DateTime.Now.Ticks.ToString() + ".zip");
                using (ZipOutputStream s = new ZipOutputStream(File.Create(fileZip)))
                {
                    s.SetLevel(compression);
                    for (int i = 0; i < filesToZip.Count; i++)
                    {
                        // Entries carry only the file name, so the archive is flat and the source
                        // folder structure is dropped.
                        ZipEntry entry = new ZipEntry(Path.GetFileName(filesToZip[i]));
                        entry.DateTime = DateTime.Now;
                        using (var fs = File.OpenRead(filesToZip[i]))
                        {
                            byte[] buffer = new byte[fs.Length];
                            fs.Read(buffer, 0, buffer.Length);
                            entry.Size = fs.Length;
                            fs.Close();
                            crc.Reset();
                            crc.Update(buffer);
                            entry.Crc = crc.Value;
                            s.PutNextEntry(entry);
                            s.Write(buffer, 0, buffer.Length);
                        }
                    }
                    s.Finish();
                    s.Close();
                }
                return fileZip;
            }
            catch (Exception ex) {
                throw ex;
            }
        }
    }
}
