/*
 * Drives the splash and login windows in-process through reflection: it sets private controls,
 * raises the splash's Shown handler directly, then checks which forms are open and what the config
 * holds. Each test gets a fresh instance. Its constructor installs the Mono config replacement
 * first, and Dispose disposes every open form so windows don't carry over. Remembered credentials
 * live in the userApp and passApp settings.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SYVODEX.Residente.Core.Tools;
using SYVODEX.Residente.Win;
using SYVODEX.Residente.Win.Tools;
using Xunit;

namespace SYVODEX.Residente.Tests
{
    /// <summary>
    /// The splash and the sign-in as the program joins them, against the service stand-in; needs a
    /// display (run.sh gives Xvfb where there is none).
    /// </summary>
    public class FormulariosTests : IDisposable
    {
        public FormulariosTests()
        {
            // Triggers ConfiguracionMono's static constructor before any SOAP client or setting is
            // touched; the method body itself is empty.
            ConfiguracionMono.Asegurar();
        }

        public void Dispose()
        {
            // The forms are copied to a list first because disposing a form removes it from
            // Application.OpenForms during enumeration.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
        }

        private static T Campo<T>(Form form, string nombre)
        {
            // Reads a private field by its designer name; if a control is renamed, GetField
            // returns null and this throws NullReferenceException.
            return (T)form.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static bool ModuloAbierto()
        {
            return Application.OpenForms.OfType<frmModuloResidente>().Any();
        }

        private static string Ingresar(string usuario, string clave, bool mantener)
        {
            frmLogin login = new frmLogin();
            login.Show();
            Campo<TextBox>(login, "txtUsuario").Text = usuario;
            Campo<TextBox>(login, "txtClave").Text = clave;
            Campo<CheckBox>(login, "chkGuardarDatosAcceso").Checked = mantener;
            // PerformClick runs the click handler synchronously, so the error label already holds
            // the outcome when read; an empty label means the sign-in succeeded.
            Campo<Button>(login, "btnIngresar").PerformClick();
            return Campo<Label>(login, "lblError").Text;
        }

        private static void Arrancar()
        {
            frmSplash splash = new frmSplash();
            // Calls the Shown handler by reflection instead of showing the form, so startup logic
            // runs without a message loop.
            typeof(frmSplash).GetMethod("frmSplash_Shown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(splash, new object[] { splash, EventArgs.Empty });
        }

        [Fact]
        public void IngresoConDatosIncompletosOErroneos()
        {
            Assert.Equal("Debe ingresar el nombre de usuario", Ingresar("", "clave1", true));
            Assert.Equal("Debe ingresar la clave", Ingresar("farmacia1", "", true));
            Assert.Equal("Usuario o clave incorrectos", Ingresar("farmacia1", "otra", true));
            Assert.False(ModuloAbierto());
        }

        [Fact]
        public void IngresoManteniendoDatosLosGuardaCifrados()
        {
            Assert.Equal("", Ingresar("farmacia1", "clave1", true));
            Assert.True(ModuloAbierto());
            string usuario = ConfigurationManager.AppSettings["userApp"];
            // The stored value must differ from the plain name yet decrypt back to it.
            Assert.NotEqual("farmacia1", usuario);
            Assert.Equal("farmacia1", Crypto.Decrypt(usuario));
            Assert.Equal("clave1", Crypto.Decrypt(ConfigurationManager.AppSettings["passApp"]));
        }

        [Fact]
        public void IngresoSinMantenerDatosLosBorra()
        {
            Configuracion.UpdateConfiguracion("userApp", Crypto.Encrypt("farmacia2"));
            Assert.Equal("", Ingresar("farmacia2", "clave2", false));
            Assert.True(ModuloAbierto());
            // Signing in without keeping the data clears both settings, including the userApp
            // value written beforehand.
            Assert.Equal("", ConfigurationManager.AppSettings["userApp"]);
            Assert.Equal("", ConfigurationManager.AppSettings["passApp"]);
        }

        [Fact]
        public void InicioConDatosRecordadosIngresaSolo()
        {
            Configuracion.UpdateConfiguracion("userApp", Crypto.Encrypt("farmacia1"));
            Configuracion.UpdateConfiguracion("passApp", Crypto.Encrypt("clave1"));
            Arrancar();
            Assert.True(ModuloAbierto());
            // With valid remembered credentials, startup signs in by itself and leaves no login
            // window open.
            Assert.False(Application.OpenForms.OfType<frmLogin>().Any());
        }

        /// <summary>
        /// A first start, in a domain of its own where nobody has signed in yet.
        /// </summary>
        private static void PrimerInicio()
        {
            ConfiguracionMono.Asegurar();
            Configuracion.UpdateConfiguracion("userApp", "");
            Configuracion.UpdateConfiguracion("passApp", "");
            Arrancar();
            Assert.True(Application.OpenForms.OfType<frmLogin>().Any());
        }

        [Fact]
        public void PrimerInicioSinDatosMuestraElLogin()
        {
            // A new AppDomain with the same setup has its own static state and config cache, so
            // this run sees no earlier sign-in; the callback is static so that it can cross into
            // the domain.
            AppDomain dominio = AppDomain.CreateDomain("PrimerInicio", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                dominio.DoCallBack(PrimerInicio);
            }
            finally
            {
                AppDomain.Unload(dominio);
            }
        }

        [Fact]
        public void InicioSinDatosValidosMuestraElLogin()
        {
            Configuracion.UpdateConfiguracion("userApp", Crypto.Encrypt("farmacia1"));
            Configuracion.UpdateConfiguracion("passApp", Crypto.Encrypt("otra"));
            Arrancar();
            Assert.False(ModuloAbierto());
            Assert.True(Application.OpenForms.OfType<frmLogin>().Any());
            // Remembered credentials that fail to sign in are cleared at startup.
            Assert.Equal("", ConfigurationManager.AppSettings["userApp"]);

            Configuracion.UpdateConfiguracion("userApp", "sin cifrar");
            // A userApp value that isn't valid ciphertext also leads to the login window; Dispose
            // is called directly to close the forms of the first start.
            Dispose();
            Arrancar();
            Assert.True(Application.OpenForms.OfType<frmLogin>().Any());
        }
    }
}
