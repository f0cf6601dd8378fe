/*
 * Appends each exception given to it to a per-day text file in a Log folder under the program's
 * base directory. One shared instance serves all callers, and each entry is a timestamped message
 * line followed by the full exception text.
 */
using System;
using System.IO;

namespace SYVODEX.Residente.Core
{
    /// <summary>
    /// Shared error log: each exception is appended to Log\error.yyyyMMdd.log beside the program.
    /// </summary>
    public sealed class Log
    {
        private static readonly Log _instance = new Log();

        public static Log Instance
        {
            get
            {
                return _instance;
            }
        }

        public void EscribirLog(Exception ex)
        {
            try
            {
                string carpeta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(carpeta);
                // The name carries the local date, so a new file starts each day and that day's
                // entries accumulate in it.
                string archivo = Path.Combine(carpeta, "error." + DateTime.Now.ToString("yyyyMMdd") + ".log");
                File.AppendAllText(archivo, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " - " + ex.Message + Environment.NewLine + ex.ToString() + Environment.NewLine);
            }
            catch
            {
                // Any failure creating the folder or writing the file reaches the caller.
                throw;
            }
        }
    }
}
