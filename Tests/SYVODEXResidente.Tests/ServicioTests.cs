/*
 * Calls the program's core helpers against the running local web service and checks their results
 * end to end. It covers sessions, access logs, remote configuration, versions, remote operations
 * and switching between services. Each test gets a fresh instance whose constructor installs the
 * Mono config replacement. Tests that change activeService restore LOCAL afterwards.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using SYVODEX.Residente.Core;
using SYVODEX.Residente.Win.Tools;
using Xunit;

namespace SYVODEX.Residente.Tests
{
    /// <summary>
    /// Core's calls as the program makes them, against the wsFarmaResV2 stand-in that run.sh starts.
    /// </summary>
    public class ServicioTests
    {
        public ServicioTests()
        {
            ConfiguracionMono.Asegurar();
        }

        private static int Sesion(string nombre = "farmacia1", string clave = "clave1")
        {
            // idSession arrives as a string and is converted to the int the other calls take, so a
            // rejected sign-in, which returns F, would throw FormatException here.
            return Convert.ToInt32(Usuario.ValidarUsuario(nombre, clave).idSession);
        }

        [Fact]
        public void VidaDeUnaSesion()
        {
            Entities.Usuario usuario = Usuario.ValidarUsuario("farmacia1", "clave1");
            Assert.True(Usuario.VerificaSesion(Convert.ToInt32(usuario.idSession)));
            Assert.Equal("T", Usuario.LogOut(usuario));
            // After log-out, the same session id no longer verifies.
            Assert.False(Usuario.VerificaSesion(Convert.ToInt32(usuario.idSession)));

            // A wrong password and an unknown user both come back as the session value F, not as
            // an exception.
            Assert.Equal("F", Usuario.ValidarUsuario("farmacia1", "otra").idSession);
            Assert.Equal("F", Usuario.ValidarUsuario("nadie", "clave1").idSession);
        }

        [Fact]
        public void FarmaciaDeUnRegistroDeAcceso()
        {
            // The access record is saved directly through the Local client. Its returned id then
            // finds the farmacia2 pharmacy, and an id 1000 higher finds no rows.
            int idLog = new Core.wsFarmaResV2_Local.wsFarmaResV2().guardarDatosAcceso2("farmacia2", "1.0", "Unix", DateTime.Now, true, "PC-FARMACIA2", "SYVODEX");
            DataSet farmacia = Usuario.BuscarFarmaciaPorIdLog(idLog);
            Assert.Equal("Farmacia del Puerto", farmacia.Tables[0].Rows.Cast<DataRow>().Single()["farmacia"]);
            Assert.Empty(Usuario.BuscarFarmaciaPorIdLog(idLog + 1000).Tables[0].Rows);
        }

        [Fact]
        public void ConfiguracionIdaYVuelta()
        {
            int idSession = Sesion();
            Configuracion.UpdateConfiguracion("urlPrueba", "http://127.0.0.1/?a=1&b=<2>");
            // The saved value holds &, < and >, so the XML sent and received must escape and
            // restore them for the assert below to pass.
            AppVersion.SetConfiguracionResidenteNet(Configuracion.CreateXMLappSettings(), idSession);
            Configuracion.UpdateConfiguracion("urlPrueba", "cambiada");

            string xml = AppVersion.GetConfiguracionResidenteNet(idSession);
            Configuracion.ActualizarXMLappSettings(xml);
            Assert.Equal("http://127.0.0.1/?a=1&b=<2>", ConfigurationManager.AppSettings["urlPrueba"]);

            // A user with no stored configuration gets an empty string.
            Assert.Equal("", AppVersion.GetConfiguracionResidenteNet(Sesion("farmacia3", "clave3")));
        }

        [Fact]
        public void UltimaVersionYSuInformacion()
        {
            DataRow ultima = AppVersion.AgentVersionCheck(Sesion()).Tables[0].Select().Single(v => (string)v["appName"] == "SYVODEX.Residente.Win.exe");
            Assert.Equal("1.0", ultima["version"]);
            // Without a session, the call returns a single version row.
            Assert.Equal(1, AppVersion.AgentVersionCheck().Tables[0].Rows.Count);
            DataRow info = AppVersion.GetInfoVersionResidenteNet("1.0").Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(ultima["ProductCodeActual"], info["ProductCodeActual"]);
            Assert.Empty(AppVersion.GetInfoVersionResidenteNet("9.9").Tables[0].Rows);
        }

        [Fact]
        public void OperacionRemotaRevisadaYConcluida()
        {
            DataRow pendiente = AppVersion.CheckOperacionesRemotas("farmacia1", "PC-FARMACIA1").Tables[0].Rows.Cast<DataRow>().Single();
            AppVersion.OperacionRemotaConcluida((long)pendiente["idOperacionRemota"]);
            Assert.Empty(AppVersion.CheckOperacionesRemotas("farmacia1", "PC-FARMACIA1").Tables[0].Rows);

            // An unknown operation id surfaces as a plain Exception with this message.
            Exception error = Assert.Throws<Exception>(() => AppVersion.OperacionRemotaConcluida(999));
            Assert.Equal("Error al concluir operación remota.", error.Message);
        }

        [Fact]
        public void ServicioAnteriorYServicioDesconocido()
        {
            string urlTest = ConfigurationManager.AppSettings["urlWsFarmaResV2_Test"];
            try
            {
                Configuracion.UpdateConfiguracion("activeService", "OLD_PROD");
                Assert.True(Sesion() > 0);
                // Under the older production service, version checking yields a DataSet with no
                // tables.
                Assert.Empty(AppVersion.AgentVersionCheck().Tables);

                // With OLD_TEST the log-out goes to the old test service that opened the session.
                Configuracion.UpdateConfiguracion("activeService", "OLD_TEST");
                // Points the new test URL at port 1 so any call that used it would fail; the
                // log-out must still succeed.
                Configuracion.UpdateConfiguracion("urlWsFarmaResV2_Test", "http://127.0.0.1:1/wsFarmaResV2.asmx");
                Assert.Equal("T", Usuario.LogOut(Usuario.ValidarUsuario("farmacia1", "clave1")));

                Configuracion.UpdateConfiguracion("activeService", "NINGUNO");
                Exception error = Assert.Throws<Exception>(() => Usuario.ValidarUsuario("farmacia1", "clave1"));
                // Five retries are made before the error is raised, and the inner exception names
                // the bad activeService value.
                Assert.StartsWith("Error al validar usuario. innerExc. reintentos: 5.", error.Message);
                Assert.Equal("Error en la configuración, la clave activeService contiene un valor incorrecto", error.InnerException.Message);
            }
            finally
            {
                // Restoring in finally keeps later tests on the local service even when an assert
                // fails.
                Configuracion.UpdateConfiguracion("activeService", "LOCAL");
                Configuracion.UpdateConfiguracion("urlWsFarmaResV2_Test", urlTest);
            }
        }

        [Fact]
        public void ActualizarConfiguracionSoloCuandoCambia()
        {
            string valor = Guid.NewGuid().ToString();
            Assert.True(Configuracion.UpdateConfiguracion("valorPrueba", valor));
            // Writing the same value again reports false, and the file holds the key as an add
            // element.
            Assert.False(Configuracion.UpdateConfiguracion("valorPrueba", valor));
            Assert.Contains("<add key=\"valorPrueba\" value=\"" + valor + "\" />", File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
        }

        [Fact]
        public void SinActualizacionYDescargaDelInstalador()
        {
            // The local service reports no newer version, so no update is needed.
            Assert.False(VersionResidente.CheckVersion(Sesion()));

            string url = (string)AppVersion.AgentVersionCheck().Tables[0].Rows[0]["urlDescarga"];
            string archivo = Internet.DescargarArchivo(url);
            Assert.Equal(".msi", Path.GetExtension(archivo));
            Assert.Contains("installer", File.ReadAllText(archivo));
            // An empty URL downloads nothing and returns an empty path.
            Assert.Equal("", Internet.DescargarArchivo(""));
        }
    }
}
