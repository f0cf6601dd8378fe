/*
 * Login window that checks the entered user and password against Core.Usuario and keeps the result
 * in the UsuarioActivo singleton. On success it saves or clears remembered credentials and sends
 * appSettings to the service. It then records access data and checks the version, either exiting
 * or opening frmModuloResidente. Messages gather in the Consola singleton, which SaveLog writes to
 * a file before a version-driven exit. Cancelling or closing this form ends the whole application.
 */
using System;
using System.Windows.Forms;
using SYVODEX.Residente.Core;
using System.Reflection;
using System.Net;
using SYVODEX.Residente.Entities;

using SYVODEX.Residente.Win.Tools;

namespace SYVODEX.Residente.Win
{
    public partial class frmLogin : Form
    {
        /// <summary>
        /// Shared console and log singletons used by every handler for messages and exceptions.
        /// </summary>
        Consola c = Consola.Instance;
        Log log = Log.Instance;

        public frmLogin()
        {
            InitializeComponent();
        }

        private void frmLogin_Load(object sender, EventArgs e)
        {
            try
            {
                // Replaces the designer's placeholder text with the running assembly's version.
                lblVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Overrides the designer text and starts checked, so credentials are kept unless
                // the user clears the box.
                chkGuardarDatosAcceso.Text = "Mantener datos de usuario";
                chkGuardarDatosAcceso.Checked = true;
            }
            catch (Exception ex)
            {
                log.EscribirLog(ex);
                c.Add(ex.Message);
            }
        }

        private void btnIngresar_Click(object sender, EventArgs e)
        {
            try
            {
                btnIngresar.Enabled = false;
                // The button is disabled for the whole attempt so a second click cannot start a
                // second login; the catch below enables it again.
                if (validarUsuario())
                {
                    c.Add("Inicio de sesión con el usuario: " + txtUsuario.Text);

                    #region Guardar datos de acceso
                    // Credentials are stored encrypted under userApp and passApp; unchecking
                    // clears both. Each call writes only when the value changed.
                    if (chkGuardarDatosAcceso.Checked)
                    {
                        //Configura los datos de acceso si corresponde.
                        Configuracion.UpdateConfiguracion("userApp", SYVODEX.Residente.Core.Tools.Crypto.Encrypt(txtUsuario.Text));
                        Configuracion.UpdateConfiguracion("passApp", SYVODEX.Residente.Core.Tools.Crypto.Encrypt(txtClave.Text));
                    }
                    else
                    {
                        //Configura los datos de acceso para que no sean recordados.
                        Configuracion.UpdateConfiguracion("userApp", "");
                        Configuracion.UpdateConfiguracion("passApp", "");
                    }
                    #endregion

                    
                    // ua.usuario was filled by validarUsuario just above; its idSession string is
                    // converted to int for each service call, and a non-numeric value would throw
                    // into the catch below.
                    UsuarioActivo ua = UsuarioActivo.Instance;
                  
                    //configuracion ws
                    string retornoConfiguracionResidenteNet =AppVersion.GetConfiguracionResidenteNet(Convert.ToInt32(ua.usuario.idSession));
                    // An empty reply means the service holds no configuration yet, so all local
                    // appSettings are sent; otherwise only userApp and passApp go.
                    if (retornoConfiguracionResidenteNet.Length == 0)
                        AppVersion.SetConfiguracionResidenteNet(Configuracion.CreateXMLappSettings(), Convert.ToInt32(ua.usuario.idSession));
                    else
                        AppVersion.SetConfiguracionResidenteNet(Configuracion.CreateXMLDatosDeUsuarioAppSettings(), Convert.ToInt32(ua.usuario.idSession));
                    //fin configuracion ws

                    Configuracion.guardarDatosAcceso(txtUsuario.Text,
                        Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                        AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName.Replace(".vshost", ""));

                    // A true result ends the run: the console is saved to disk first, then the
                    // application exits without opening the module form.
                    if (VersionResidente.CheckVersion(Convert.ToInt32(ua.usuario.idSession)))
                    {
                        c.Add("Se cierra la aplicación.");
                        SaveLog();
                        Application.Exit();
                        return;
                    }

                    // Hidden rather than closed, because closing fires frmLogin_FormClosed, which
                    // exits the application.
                    this.Hide();
                    

                    frmModuloResidente form = new frmModuloResidente();
                    form.Show();
                }
                // Reached after a failed validation too, so the user can correct the fields and
                // try again.
                btnIngresar.Enabled = true;
            }
            catch (Exception ex)
            {
                log.EscribirLog(ex);
                c.Add(ex.Message);
                lblError.Text = "Error en el ingreso: " + ex.Message;
                btnIngresar.Enabled = true;
            }
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            try
            {
                c.Add("Fin de ejecución");
                Application.Exit();
            }
            catch (Exception ex)
            {
                log.EscribirLog(ex);
                c.Add(ex.Message);
            }
        }

        /// <summary>
        /// Any way of closing this form ends the application, matching the cancel button.
        /// </summary>
        private void frmLogin_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                c.Add("Fin de ejecución");
                Application.Exit();
            }
            catch (Exception ex)
            {
                log.EscribirLog(ex);
                c.Add(ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when both fields are non-empty and the service returns a user whose
        /// idSession is not "F". Each failure writes its reason to lblError. Exceptions are caught
        /// by type and turned into false, so the caller never sees them. The wait cursor is
        /// restored in finally on every path.
        /// </summary>
        private bool validarUsuario()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                #region Validaciones
                if (txtUsuario.Text.Length == 0)
                {
                    lblError.Text = "Debe ingresar el nombre de usuario";
                    return false;
                }

                if (txtClave.Text.Length == 0)
                {
                    lblError.Text = "Debe ingresar la clave";
                    return false;
                }
                #endregion

                UsuarioActivo ua = UsuarioActivo.Instance;
                ua.usuario = SYVODEX.Residente.Core.Usuario.ValidarUsuario(txtUsuario.Text, txtClave.Text);

                // A null user is reported as a generic error, while "F" is reported as a wrong
                // user or password.
                if (ua.usuario == null)
                {
                    lblError.Text = "Ocurrió un error al validar usuario, vuelva a intentarlo";
                    return false;
                }

                if (ua.usuario.idSession == "F")
                {
                    lblError.Text = "Usuario o clave incorrectos";
                    return false;
                }

                return true;
            }
            catch (TimeoutException ex)
            {
                lblError.Text = "El servicio tardó demasiado tiempo en responder, vuelva a intentarlo";
                log.EscribirLog(ex);
                c.Add(ex.Message);
                return false;
            }
            catch (WebException ex)
            {
                lblError.Text = "Error al establecer conexión con el servicio";
                log.EscribirLog(ex);
                c.Add(ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                lblError.Text = "Error al intentar validar usuario";
                log.EscribirLog(ex);
                c.Add(ex.Message);
                return false;
            }
            finally {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Writes each console line to Log\consola.&lt;yyyyMMdd.HHmmss.fff&gt;.log under the
        /// startup folder. The millisecond timestamp keeps runs from sharing a file.
        /// </summary>
        private static void SaveLog()
        {
            try
            {
                // The folder is created first because StreamWriter does not create missing
                // directories.
                if (!System.IO.Directory.Exists(Application.StartupPath + "\\Log"))
                    System.IO.Directory.CreateDirectory(Application.StartupPath + "\\Log");

                string dir = System.IO.Path.Combine(
                System.Windows.Forms.Application.StartupPath,
                    "Log\\consola." + System.DateTime.Now.ToString("yyyyMMdd.HHmmss.fff") + ".log");

                System.IO.StreamWriter w = new System.IO.StreamWriter(dir);

                SYVODEX.Residente.Win.Tools.Consola c = SYVODEX.Residente.Win.Tools.Consola.Instance;

                string[] logs = c.ListarInfo();
                
                foreach (string s in logs)
                {
                    w.WriteLine(s.ToString());
                }

                w.Close();
            }
            catch
            {
                throw;
            }
        }
    }
}
