using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using SYVODEX.Residente.Win.Tools;
using SYVODEX.Residente.Core;
using System.Diagnostics;
using System.Configuration;
using System.IO;
using SYVODEX.Residente.Entities;

namespace SYVODEX.Residente.Win
{
    public class frmSplash : Form
    {
        SYVODEX.Residente.Core.Log log = SYVODEX.Residente.Core.Log.Instance;

        private System.ComponentModel.IContainer components = null;

        public frmSplash()
        {
            InitializeComponent();
        }

        private static void SaveLog()
        {
            try
            {
                if (!System.IO.Directory.Exists(Application.StartupPath + "\\Log"))
                    System.IO.Directory.CreateDirectory(Application.StartupPath + "\\Log");
                string archivo = Path.Combine(Application.StartupPath, "Log\\consola." + DateTime.Now.ToString("yyyyMMdd.HHmmss.fff") + ".log");
                StreamWriter sw = new StreamWriter(archivo);
                Consola output = Consola.Instance;
                foreach (String log in output.ListarInfo())
                    sw.WriteLine(log.ToString());
                sw.Close();
            }
            catch { throw; }
        }

        private void frmSplash_Shown(object sender, EventArgs e)
        {
            try
            {
                Consola output = Consola.Instance;
                Process[] processes = System.Diagnostics.Process.GetProcessesByName(ConfigurationManager.AppSettings["ProcessNameResidente"].ToString());

                if (processes.Length > 0)
                    foreach (Process p in processes)
                        if (p.Id != System.Diagnostics.Process.GetCurrentProcess().Id)
                        {
                            output.Add("La aplicación no se puede iniciar porque hay otra instancia del mismo corriendo.");
                            MessageBox.Show("La aplicación no se puede iniciar porque hay otra instancia de ValidaSYVODEX ejecutandose", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            SaveLog();
                            Application.Exit();
                            return;
                        }

                var processesOld = System.Diagnostics.Process.GetProcessesByName(ConfigurationManager.AppSettings["ProcessNameResidenteViejo"].ToString());
                if (processesOld.Length > 0)
                {
                    try
                    {
                        var path = processesOld[0].MainModule.FileName.Replace(processesOld[0].MainModule.ModuleName, "");
                        processesOld[0].Kill();
                        processesOld[0].WaitForExit();
                        Process.Start(path + (path.Substring(path.Length - 1) == "\\" ? "" : "\\") + "Uninstall.exe", "-s");
                    }
                    catch (Exception ex)
                    {
                        output.Add("Error al desinstalar residente viejo. " + ex.Message);
                        SaveLog();
                    }
                }

                if (System.Diagnostics.Process.GetProcessesByName(ConfigurationManager.AppSettings["ProcessNameResidenteViejo"].ToString()).Length > 0)
                {
                    output.Add("La aplicación no se puede iniciar porque hay otra instancia de la anterior versión corriendo.");
                    MessageBox.Show("Error al iniciar la aplicación, se esta ejecutando la versión del Residente", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    SaveLog();
                    Application.Exit();
                    return;
                }

                int contador = 0;
                do
                {
                    if (Internet.CheckForInternetConnection(contador))
                        break;
                }
                while (++contador < 5);
                if (contador == 5)
                {
                    output.Add("La aplicación no ha podido verificar satisfactoriamente la conexión a Internet.");
                    MessageBox.Show("La aplicación no ha podido verificar correctamente la conexión a Internet", "Advertencia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                if (ConfigurationManager.AppSettings["userApp"].Length > 0 || ConfigurationManager.AppSettings["passApp"].Length > 0)
                {
                    if (SYVODEX.Residente.Core.Tools.Crypto.TryDecrypt(ConfigurationManager.AppSettings["userApp"].ToString()) && SYVODEX.Residente.Core.Tools.Crypto.TryDecrypt(ConfigurationManager.AppSettings["passApp"].ToString()))
                    {
                        String usuario = SYVODEX.Residente.Core.Tools.Crypto.Decrypt(ConfigurationManager.AppSettings["userApp"].ToString());
                        String clave = SYVODEX.Residente.Core.Tools.Crypto.Decrypt(ConfigurationManager.AppSettings["passApp"].ToString());
                        if (UsuarioUtil.ValidarUsuario(usuario, clave))
                        {
                            Configuracion.guardarDatosAcceso(usuario, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName.Replace(".vshost", ""));
                            UsuarioActivo usuarioActivo = UsuarioActivo.Instance;
                            if (VersionResidente.CheckVersion(Convert.ToInt32(usuarioActivo.usuario.idSession)))
                            {
                                output.Add("Se cierra la aplicación.");
                                SaveLog();
                                Application.Exit();
                                return;
                            }
                            this.Hide();
                            frmModuloResidente frmMR = new frmModuloResidente();
                            frmMR.Show();
                            return;
                        }
                    }
                }

                UsuarioActivo ua = UsuarioActivo.Instance;
                ua.usuario.NombreUsuario = "";
                ua.usuario.ClaveAcceso = "";
                ua.usuario.idSession = "";
                Configuracion.UpdateConfiguracion("userApp", "");
                Configuracion.UpdateConfiguracion("passApp", "");

                this.Hide();
                frmLogin frm = new frmLogin();
                frm.Show();
            }
            catch (WebException ex)
            {
                log.EscribirLog(ex);
                Consola output1 = Consola.Instance;
                output1.Add(ex.Message);
                this.Hide();
                MessageBox.Show("Error al establecer conexión con el servicio" + Environment.NewLine + ex.Message, "Error Crítico", MessageBoxButtons.OK, MessageBoxIcon.Error);
                frmLogin frm = new frmLogin();
                frm.Show();
            }
            catch (Exception ex)
            {
                log.EscribirLog(ex);
                Consola output1 = Consola.Instance;
                output1.Add(ex.Message);
                MessageBox.Show("Error al iniciar la aplicación, verifique el log de error", "Error Crítico", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
            finally
            {
                this.Hide();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSplash));
            this.SuspendLayout();
            // 
            // frmSplash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Green;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(237, 100);
            this.ControlBox = false;
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSplash";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Shown += new System.EventHandler(this.frmSplash_Shown);
            this.ResumeLayout(false);
        }
    }
}
