/*
 * Checks the server for a newer build of this program. If a mandatory flag or the user calls for
 * it, it downloads the installer and launches a batch file that uninstalls the current version and
 * runs the download. CheckVersion returns true only when that batch was started, which the splash
 * form takes as the signal to exit. Every other outcome returns false and lets start-up continue.
 * CreateBatFile writes the batch used in that last step.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using SYVODEX.Residente.Entities;
using SYVODEX.Residente.Core;
using System.Data;

namespace SYVODEX.Residente.Win.Tools
{
    public class VersionResidente
    {
        public static Boolean CheckVersion(int idSession)
        {
            Version ultVersion = Assembly.GetExecutingAssembly().GetName().Version;
            DataSet ds = AppVersion.AgentVersionCheck(idSession);
            if (ds.Tables.Count > 0)
            {
                // Only the first row whose appName, without extension, equals this assembly's name
                // is used. No match leaves item null, and the method returns false.
                var item = (from data in ds.Tables[0].Select()
                            select new
                            {
                                idVersion = data.Field<int>("idVersion"),
                                appName = data.Field<string>("appName"),
                                version = data.Field<string>("version"),
                                fechaAlta = Convert.ToString(data.Field<DateTime>("fechaAlta")).Substring(0, 10),
                                reemplazoObligatorio = data.Field<Boolean>("reemplazoObligatorio"),
                                urlDescarga = data.Field<string>("urlDescarga"),
                                productCodeAnterior = data.Field<string>("ProductCodeAnterior"),
                                productCodeActual = data.Field<string>("ProductCodeActual")
                            }).Where(x => Path.GetFileNameWithoutExtension(x.appName) == Assembly.GetExecutingAssembly().GetName().Name).FirstOrDefault();

                if (item != null)
                {
                    // Only major and minor are compared, so the server version needs at least two
                    // dot-separated numbers. When running 2.3, "2.5" or "3.0" triggers an update,
                    // while "2.3.9" does not.
                    string[] version = item.version.Split(Convert.ToChar("."));
                    Consola output = Consola.Instance;
                    if (ultVersion.Major < Convert.ToInt32(version[0]) || (ultVersion.Major == Convert.ToInt32(version[0]) && ultVersion.Minor < Convert.ToInt32(version[1])))
                    {
                        string path = string.Empty;
                        // A mandatory update only informs the user and then downloads. An optional
                        // one downloads only on Yes; otherwise path stays empty and the method
                        // returns false.
                        if (item.reemplazoObligatorio)
                        {
                            output.Add("Actualización obligatoria.");
                            MessageBox.Show("Existe una nueva versión del ValidaSYVODEX, Presione Aceptar para continuar", "Actualización obligatoria de ValidaSYVODEX", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            // DescargarArchivo throws after five failed attempts, so the exception
                            // reaches the caller rather than turning into false.
                            path = Internet.DescargarArchivo(item.urlDescarga);
                        }
                        else
                        {
                            output.Add("Actualización optativa.");
                            if (MessageBox.Show("Existe una nueva versión del ValidaSYVODEX, ¿Desea actualizar ahora?", "Actualizar ValidaSYVODEX", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                                path = Internet.DescargarArchivo(item.urlDescarga);
                        }
                        if (path.Length > 0)
                        {
                            // The current install's record is looked up by this build's
                            // major.minor, for example "2.3", to learn its product code for the
                            // uninstall step.
                            DataSet dsVersion = AppVersion.GetInfoVersionResidenteNet(ultVersion.Major + "." + ultVersion.Minor);
                            var ItemsVersion = from data in dsVersion.Tables[0].Select()
                                        select new
                                        {
                                            idVersion = data.Field<int>("idVersion"),
                                            appName = data.Field<string>("appName"),
                                            version = data.Field<string>("version"),
                                            fechaAlta = Convert.ToString(data.Field<DateTime>("fechaAlta")).Substring(0, 10),
                                            reemplazoObligatorio = data.Field<Boolean>("reemplazoObligatorio"),
                                            urlDescarga = data.Field<string>("urlDescarga"),
                                            productCodeAnterior = data.Field<string>("ProductCodeAnterior"),
                                            productCodeActual = data.Field<string>("ProductCodeActual")
                                        };
                            var list = ItemsVersion.ToList();
                            if (list == null)
                            {
                                output.Add("La consulta sobre la versión actual arrojó un resultado erroneo, para actualizar consulte a soporte técnico.");
                                return false;
                            }
                            else if (list.Count == 0)
                            {
                                output.Add("No hay información sobre la versión actual, para actualizar consulte a soporte técnico.");
                                return false;
                            }
                            else
                            {
                                // The first row's productCodeActual is the product uninstalled
                                // before the downloaded installer runs.
                                string archivoBat = CreateBatFile(list[0].productCodeActual, path);
                                if (File.Exists(archivoBat.ToString()))
                                {
                                    // The batch is started without waiting, so the true result
                                    // lets the caller close while the install proceeds.
                                    Process.Start(archivoBat.ToString());
                                    output.Add("Se inicio el proceso de autoinstalación de la aplicación: " + list[0].appName + "  Versión: " + list[0].version);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes a temp .bat file with up to two lines. The first line appears only when the
        /// product code parses as a GUID and quietly uninstalls that MSI product, written in
        /// uppercase braced form. The second line starts the installer from its own folder. start
        /// /wait makes each line finish before the next begins.
        /// </summary>
        private static string CreateBatFile(string instaladorProductCode, string pathInstaladorTemp)
        {
            try
            {
                string fileName = Path.GetTempPath() + Path.GetRandomFileName() + ".bat";
                StreamWriter sw = new StreamWriter(fileName);
                Guid productCode;
                if (Guid.TryParse(instaladorProductCode, out productCode))
                    sw.WriteLine("start /wait Msiexec /quiet /x " + productCode.ToString("B").ToUpperInvariant());
                sw.WriteLine("start /wait /d\"" + Path.GetDirectoryName(pathInstaladorTemp) + "\" " + Path.GetFileName(pathInstaladorTemp));
                sw.Close();
                return fileName;
            }
            catch { throw; }
        }
    }
}
