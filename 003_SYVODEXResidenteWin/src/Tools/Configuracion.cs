/*
 * Reads and writes the application's appSettings in the executable's configuration file, and
 * exchanges them as a small XML text of the form
 * <appSettings><key><Nombre/><Valor/></key></appSettings>. UpdateConfiguracion wraps the private
 * writer with retries, and both ActualizarXMLappSettings overloads send each key through it.
 * guardarDatosAcceso finds the executable behind a possible shortcut and reads its last access
 * time. It then passes that time, with user, version, OS string and machine name, to
 * Core.AppVersion; any error there is logged and shown on the console instead of thrown.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.Security;

namespace SYVODEX.Residente.Win.Tools
{
    public class Configuracion
    {
        #region privados

        /// <summary>
        /// Writes one setting only when it differs from the loaded value, returning true if written
        /// and false if unchanged. Removing before adding leaves a single entry for the key.
        /// </summary>
        private static bool updateConfiguracion(string key, string value)
        {
            Consola c = Consola.Instance;
            try
            {
                // The comparison uses ConfigurationManager's cached values; the RefreshSection
                // call below keeps that cache in step with the file, so a repeated call with the
                // same value returns false.
                if (value != ConfigurationManager.AppSettings[key])
                {
                    Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                
                    config.AppSettings.Settings.Remove(key);
                    config.AppSettings.Settings.Add(key, value);
                    config.Save(ConfigurationSaveMode.Modified, true);          // Guarda el archivo de Configuracion
                    ConfigurationManager.RefreshSection("appSettings");         // Fuerza a recaargar los valores del configurador 
                    
                    // The passApp value is left out of the console message.
                    c.Add("Se cambio la configuracion de " + key + (key == "passApp" ? "" : ": " + value));
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                throw;
            }

        }

        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Tries the write up to five times, waiting 500 ms after each failure. Example: four
        /// failures then a success returns that result; five failures leave iReintentos at 5 and
        /// throw a new exception wrapping the last error. bRetorno.Value is read only after a call
        /// returned.
        /// </summary>
        public static bool UpdateConfiguracion(string key, string value)
        {
            try
            {
                int iReintentos = 0;
                bool? bRetorno = null;
                Exception ee; 
                do
                {
                    ee = null;                    
                    try
                    {
                        bRetorno = updateConfiguracion(key, value);
                    }
                    catch (Exception ex)
                    {
                        ee = ex;
                    }
                    if (ee != null)
                    {
                        System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
                        System.Threading.Thread.Sleep(500);
                        sw.Stop();                        
                    }
                } while (ee != null && (++iReintentos < 5)) ;
                if (iReintentos == 5 && ee != null)
                {
                    throw new Exception("Error al actualizar archivo de configuración.", ee); 
                }
                return bRetorno.Value;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Emits every appSetting as a key entry, escaping names and values so characters such as
        /// &lt; or &amp; cannot break the XML; with no settings the result is just the empty
        /// appSettings element.
        /// </summary>
        public static string CreateXMLappSettings()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<appSettings>");

            foreach (object okey in ConfigurationManager.AppSettings)
            {
                sb.AppendFormat("<key><Nombre>{0}</Nombre><Valor>{1}</Valor></key>", SecurityElement.Escape(okey.ToString()), SecurityElement.Escape(ConfigurationManager.AppSettings[okey.ToString()]));
            }

            return sb.Append("</appSettings>").ToString();
        }

        /// <summary>
        /// Same format, but only the userApp and passApp entries are included.
        /// </summary>
        public static string CreateXMLDatosDeUsuarioAppSettings()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<appSettings>");

            foreach (object okey in ConfigurationManager.AppSettings)
            {
                if (okey.ToString() == "userApp" || okey.ToString() == "passApp")
                    sb.AppendFormat("<key><Nombre>{0}</Nombre><Valor>{1}</Valor></key>", SecurityElement.Escape(okey.ToString()), SecurityElement.Escape(ConfigurationManager.AppSettings[okey.ToString()]));
            }

            return sb.Append("</appSettings>").ToString();
        }

        /// <summary>
        /// Each appSettings/key node must have Nombre and Valor children; every pair goes through
        /// UpdateConfiguracion, so each write gets its retries.
        /// </summary>
        public static void ActualizarXMLappSettings(XmlDocument xmlConfig)
        {
            for (int i = 0; i < xmlConfig.SelectNodes("appSettings/key").Count; i++)
            {
                UpdateConfiguracion(xmlConfig.SelectNodes("appSettings/key").Item(i).SelectSingleNode("Nombre").InnerText, xmlConfig.SelectNodes("appSettings/key").Item(i).SelectSingleNode("Valor").InnerText);

            }
        }

        public static void ActualizarXMLappSettings(string xmlConfig)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver keeps the parser from loading external resources referenced by the
            // incoming text.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlConfig);

            for (int i = 0; i < xmlDoc.SelectNodes("appSettings/key").Count; i++)
            {
                UpdateConfiguracion(xmlDoc.SelectNodes("appSettings/key").Item(i).SelectSingleNode("Nombre").InnerText, xmlDoc.SelectNodes("appSettings/key").Item(i).SelectSingleNode("Valor").InnerText);

            }
        }

        public static void guardarDatosAcceso(string usuario, string version, string fileExe)
        {
            try
            {
                // For a .lnk file, the shortcut's target is used, so the time read below belongs
                // to the real executable; an empty target keeps the .lnk path.
                if (Path.GetExtension(fileExe) == ".lnk")
                {
                    if (File.Exists(fileExe))
                    {
                        IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
                        IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(fileExe);                        
                        if (shortcut.TargetPath.Length > 0)
                            fileExe = shortcut.TargetPath;
                    }
                }

                // Only on an OS string starting with "Microsoft Windows NT 5.1" (Windows XP), and
                // only if a .Win.pdb exists beside the .Win.exe, is the pdb's access time read
                // instead.
                if (Environment.OSVersion.VersionString.Length > "Microsoft Windows NT 5.1".Length)
                {
                    if (Environment.OSVersion.VersionString.Substring(0, "Microsoft Windows NT 5.1".Length) == "Microsoft Windows NT 5.1")
                    {
                        if (File.Exists(fileExe.Replace(".Win.exe", ".Win.pdb")))
                        {
                            fileExe = fileExe.Replace(".Win.exe", ".Win.pdb");

                        }
                    }
                }

                DateTime dt = File.GetLastAccessTime(fileExe);
                // Years outside 1753–9999 are replaced by the fixed date 1950-01-01 before being
                // sent.
                if (dt.Year < 1753 || dt.Year > 9999)
                {
                    dt = DateTime.Parse("1950-01-01");
                }


                SYVODEX.Residente.Core.AppVersion.GuardarDatosAcceso(usuario, version,
                  Environment.OSVersion.VersionString, dt, Environment.MachineName
                );
            }
            catch (Exception ex)
            {
                // Errors are logged and shown but not rethrown, so the caller's login flow
                // continues.
                SYVODEX.Residente.Core.Log l = Core.Log.Instance;
                l.EscribirLog(ex);
                SYVODEX.Residente.Win.Tools.Consola c = SYVODEX.Residente.Win.Tools.Consola.Instance;
                c.Add(ex.Message);                
            }
        }

        #endregion
    }
}
