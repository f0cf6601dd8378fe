// Stand-in for the Windows COM library IWshRuntimeLibrary (Windows Script Host), which can't be
// had outside Windows. It holds only what Configuracion.guardarDatosAcceso calls: WshShell.CreateShortcut
// and IWshShortcut.TargetPath, read from the local base path that a .lnk file keeps.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; }
    }

    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string pathLink;

        public WshShortcut(string pathLink)
        {
            this.pathLink = pathLink;
        }

        /// <summary>
        /// Shell link format: a 76 byte header whose flags say whether an item id list and a link
        /// info block follow; the link info block holds the offset of the local base path. An
        /// empty string when the file holds no such path.
        /// </summary>
        public string TargetPath
        {
            get
            {
                byte[] datos = File.ReadAllBytes(pathLink);
                if (datos.Length < 76 || BitConverter.ToInt32(datos, 0) != 76)
                    return "";
                int flags = BitConverter.ToInt32(datos, 20);
                int posicion = 76;
                if ((flags & 1) != 0)
                    posicion += 2 + BitConverter.ToUInt16(datos, posicion);
                if ((flags & 2) == 0 || posicion + 20 > datos.Length)
                    return "";
                int inicio = posicion + BitConverter.ToInt32(datos, posicion + 16);
                int fin = inicio;
                while (fin < datos.Length && datos[fin] != 0)
                    fin++;
                return Encoding.Default.GetString(datos, inicio, fin - inicio);
            }
        }
    }
}
