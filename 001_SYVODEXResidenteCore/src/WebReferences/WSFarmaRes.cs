/*
 * SOAP clients for the older sign-in service. The production class reads its endpoint from
 * configuration in its constructor. The test class inherits every call and only replaces that
 * endpoint after the base constructor has run. Both calls send their arguments in order and cast
 * the first returned value to string.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace SYVODEX.Residente.Core.prod.elrilio.wsFarmaRes
{
    /// <summary>
    /// SOAP client of the older WSFarmaRes service (activeService OLD_PROD); its URL is the
    /// urlWSFarmaRes_Prod setting.
    /// </summary>
    [WebServiceBinding(Name = "WSFarmaResSoap", Namespace = "http://tempuri.org/")]
    public class WSFarmaRes : SoapHttpClientProtocol
    {
        public WSFarmaRes()
        {
            this.Url = ConfigurationManager.AppSettings["urlWSFarmaRes_Prod"];
        }

        [SoapDocumentMethod("http://tempuri.org/Validar_Usuario_Contrasena", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public string Validar_Usuario_Contrasena(string nombreUsuario, string clave)
        {
            // Invoke returns the response values as an array; index 0 holds the method's return
            // value.
            return (string)this.Invoke("Validar_Usuario_Contrasena", new object[] { nombreUsuario, clave })[0];
        }

        [SoapDocumentMethod("http://tempuri.org/LogOut_Usuario", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public string LogOut_Usuario(string nombreUsuario, string clave, string idSession)
        {
            return (string)this.Invoke("LogOut_Usuario", new object[] { nombreUsuario, clave, idSession })[0];
        }
    }
}

namespace SYVODEX.Residente.Core.test.elrilio.wsFarmaRes
{
    /// <summary>
    /// The older WSFarmaRes service for activeService OLD_TEST, at the urlWSFarmaRes_Test setting.
    /// </summary>
    public class WSFarmaRes : prod.elrilio.wsFarmaRes.WSFarmaRes
    {
        public WSFarmaRes()
        {
            // This runs after the base constructor, so it overwrites the production URL already
            // assigned.
            this.Url = ConfigurationManager.AppSettings["urlWSFarmaRes_Test"];
        }
    }
}
