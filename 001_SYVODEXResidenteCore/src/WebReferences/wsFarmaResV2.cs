/*
 * SOAP client for the newer service, built on the older client so that one object also serves
 * sign-in and log-out. Three classes differ only in the configuration key that sets the endpoint.
 * Constructors run base first, so the last assignment wins: the Test and Local classes set the
 * older production URL, then the V2 production URL, then their own. Every method forwards its
 * arguments in declared order through Invoke under a tempuri.org SOAP action and casts the first
 * result; the two void methods ignore the result.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace SYVODEX.Residente.Core.wsFarmaResV2_Prod
{
    /// <summary>
    /// SOAP client of the wsFarmaResV2 service (activeService PROD), at the urlWsFarmaResV2_Prod
    /// setting. It answers the sign-in and log-out calls of the older WSFarmaRes as well.
    /// </summary>
    [WebServiceBinding(Name = "wsFarmaResV2Soap", Namespace = "http://tempuri.org/")]
    public class wsFarmaResV2 : prod.elrilio.wsFarmaRes.WSFarmaRes
    {
        public wsFarmaResV2()
        {
            // Replaces the URL that the WSFarmaRes base constructor has just assigned.
            this.Url = ConfigurationManager.AppSettings["urlWsFarmaResV2_Prod"];
        }

        [SoapDocumentMethod("http://tempuri.org/getLastVersionResidenteNet", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public DataSet getLastVersionResidenteNet()
        {
            // The call sends an empty argument array, and the response is cast straight to
            // DataSet, so any other response type throws InvalidCastException.
            return (DataSet)this.Invoke("getLastVersionResidenteNet", new object[0])[0];
        }

        [SoapDocumentMethod("http://tempuri.org/getLastVersionResidenteNetBySession", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public DataSet getLastVersionResidenteNetBySession(int idSession, bool residenteNet)
        {
            // The session is an int here, so callers convert the session string returned at
            // sign-in first, as the tests do with Convert.ToInt32.
            return (DataSet)this.Invoke("getLastVersionResidenteNetBySession", new object[] { idSession, residenteNet })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/getInfoVersionResidenteNet", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public DataSet getInfoVersionResidenteNet(string version)
        {
            return (DataSet)this.Invoke("getInfoVersionResidenteNet", new object[] { version })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/guardarDatosAcceso2", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public int guardarDatosAcceso2(string usuario, string version, string osVersion, DateTime creacionExe, bool residenteNet, string nombreEquipo, string aplicacion)
        {
            // Returns an int from the service; the tests pass it on to BuscarFarmaciaPorIdLog as
            // the access-log id.
            return (int)this.Invoke("guardarDatosAcceso2", new object[] { usuario, version, osVersion, creacionExe, residenteNet, nombreEquipo, aplicacion })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/setConfiguracionResidenteNet", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public void setConfiguracionResidenteNet(string xmlConfig, int idSession, bool residenteNet)
        {
            // Sends the configuration as an XML string and discards whatever Invoke returns.
            this.Invoke("setConfiguracionResidenteNet", new object[] { xmlConfig, idSession, residenteNet });
        }

        [SoapDocumentMethod("http://tempuri.org/getConfiguracionResidenteNet", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public string getConfiguracionResidenteNet(int idSession, bool residenteNet)
        {
            return (string)this.Invoke("getConfiguracionResidenteNet", new object[] { idSession, residenteNet })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/CheckOperacionesRemotas", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public DataSet CheckOperacionesRemotas(string usuario, string machine)
        {
            return (DataSet)this.Invoke("CheckOperacionesRemotas", new object[] { usuario, machine })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/OperacionRemotaConcluida", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public void OperacionRemotaConcluida(long idOperacionRemota, bool concluida)
        {
            // The operation id is a long, unlike the int session ids.
            this.Invoke("OperacionRemotaConcluida", new object[] { idOperacionRemota, concluida });
        }

        [SoapDocumentMethod("http://tempuri.org/VerificaSesionUsuario", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public bool VerificaSesionUsuario(int idSession, bool residenteNet)
        {
            // Unboxing to bool throws if the service returns null.
            return (bool)this.Invoke("VerificaSesionUsuario", new object[] { idSession, residenteNet })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/BuscarFarmaciaPorIdLog", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public DataSet BuscarFarmaciaPorIdLog(int idLog, bool residenteNet)
        {
            return (DataSet)this.Invoke("BuscarFarmaciaPorIdLog", new object[] { idLog, residenteNet })[0];
        }
    }
}

namespace SYVODEX.Residente.Core.wsFarmaResV2_Test
{
    /// <summary>
    /// wsFarmaResV2 for activeService TEST, at the urlWsFarmaResV2_Test setting.
    /// </summary>
    public class wsFarmaResV2 : wsFarmaResV2_Prod.wsFarmaResV2
    {
        public wsFarmaResV2()
        {
            // This is last in the constructor chain, so this setting overrides both production
            // URLs.
            this.Url = ConfigurationManager.AppSettings["urlWsFarmaResV2_Test"];
        }
    }
}

namespace SYVODEX.Residente.Core.wsFarmaResV2_Local
{
    /// <summary>
    /// wsFarmaResV2 for activeService LOCAL, at the urlWsFarmaResV2_Local setting.
    /// </summary>
    public class wsFarmaResV2 : wsFarmaResV2_Prod.wsFarmaResV2
    {
        public wsFarmaResV2()
        {
            // Same chain as the Test class, ending at the local URL.
            this.Url = ConfigurationManager.AppSettings["urlWsFarmaResV2_Local"];
        }
    }
}
