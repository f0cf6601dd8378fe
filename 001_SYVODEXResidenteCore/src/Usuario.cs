/*
 * Wraps calls to a remote user-session web service: validating credentials, checking a session,
 * logging out, and looking up a pharmacy by a log id. The activeService app setting picks one of
 * five generated proxies. Each private pv method creates a new proxy and makes one request. Each
 * public method runs its pv counterpart in a retry loop of up to five attempts, pausing two
 * seconds after every failure, and then throws an exception that wraps the last error. The user
 * object built by ValidarUsuario carries the session id, name and password that LogOut later sends
 * back.
 */
using System;
using System.Data;
using System.Configuration;
using System.Diagnostics;
using System.Threading;

using SYVODEX.Residente.Entities;


namespace SYVODEX.Residente.Core
{
    /// <summary>
    /// Static class with no fields, so no state is shared between calls; each call reads the
    /// configuration and builds its proxy again.
    /// </summary>
    public class Usuario
    {
        // Fábrica de clases proxy para validar si el usuario se encuentra registrado
        private static Entities.Usuario pvValidarUsuario(string nombreUsuario, string clave)
        {
            Entities.Usuario usrInfo = new Entities.Usuario();

            // The setting is upper-cased before matching, so "prod" and "PROD" select the same
            // proxy. If the key is missing, AppSettings yields null and ToUpper throws, which the
            // public retry loop treats like any other failure.
            switch (ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 proxyProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    // The service's reply becomes the session id that pvVerificaSesion and
                    // pvLogOut later work with.
                    usrInfo.idSession = proxyProd.Validar_Usuario_Contrasena(nombreUsuario, clave);
                    break;
                case "TEST":
                    wsFarmaResV2_Test.wsFarmaResV2 proxyTest = new wsFarmaResV2_Test.wsFarmaResV2();
                    usrInfo.idSession = proxyTest.Validar_Usuario_Contrasena(nombreUsuario, clave);
                    break;
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 proxyLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    usrInfo.idSession = proxyLocal.Validar_Usuario_Contrasena(nombreUsuario, clave);
                    break;

                case "OLD_PROD":
                    prod.elrilio.wsFarmaRes.WSFarmaRes oldProdProxy = new prod.elrilio.wsFarmaRes.WSFarmaRes();
                    usrInfo.idSession = oldProdProxy.Validar_Usuario_Contrasena(nombreUsuario, clave);
                    break;
                case "OLD_TEST":
                    test.elrilio.wsFarmaRes.WSFarmaRes oldTestProxy = new test.elrilio.wsFarmaRes.WSFarmaRes();
                    usrInfo.idSession = oldTestProxy.Validar_Usuario_Contrasena(nombreUsuario, clave);
                    break;

                default:
                    // This exception is raised inside the public retry loops, so a wrong setting
                    // is tried five times with about ten seconds of waiting before the wrapping
                    // exception reaches the caller.
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }

            // Name and password are kept on the returned object because pvLogOut passes them back
            // to the service together with idSession.
            usrInfo.NombreUsuario = nombreUsuario;
            usrInfo.ClaveAcceso = clave;

            return usrInfo;
        } // END pvValidarUsuario
        /// <summary>
        /// Asks the selected service whether idSession is still active and converts its reply with
        /// Convert.ToBoolean; the second argument true is passed unchanged to each proxy.
        /// </summary>
        private static bool pvVerificaSesion(int idSession)
        {
            Entities.Usuario usrResult = new Entities.Usuario();

            switch (ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 proxyProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    return Convert.ToBoolean(proxyProd.VerificaSesionUsuario(idSession, true));
                case "TEST":
                    wsFarmaResV2_Test.wsFarmaResV2 proxyTest = new wsFarmaResV2_Test.wsFarmaResV2();
                    return Convert.ToBoolean(proxyTest.VerificaSesionUsuario(idSession, true));
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 proxyLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    return Convert.ToBoolean(proxyLocal.VerificaSesionUsuario(idSession, true));
                // With OLD_PROD or OLD_TEST no service is called. The switch falls through to
                // return false, so every session is reported as inactive instead of raising an
                // error.
                case "OLD_PROD":
                    break;
                case "OLD_TEST":
                    break;

                default:
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }
            return false;
        } // END pvVerificaSesion
        /// <summary>
        /// Sends the name, password and session id taken from the Entities.Usuario object to the
        /// selected service and returns its text reply. All five settings are handled here, unlike
        /// the session check and the pharmacy lookup.
        /// </summary>
        private static string pvLogOut(Entities.Usuario usr)
        {
            string result = string.Empty;
            switch (ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 proxyProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    result = proxyProd.LogOut_Usuario(usr.NombreUsuario, usr.ClaveAcceso, usr.idSession);
                    break;
                case "TEST":
                    wsFarmaResV2_Test.wsFarmaResV2 proxyTest = new wsFarmaResV2_Test.wsFarmaResV2();
                    result = proxyTest.LogOut_Usuario(usr.NombreUsuario, usr.ClaveAcceso, usr.idSession);
                    break;
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 proxyLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    result = proxyLocal.LogOut_Usuario(usr.NombreUsuario, usr.ClaveAcceso, usr.idSession);
                    break;
                case "OLD_PROD":
                    prod.elrilio.wsFarmaRes.WSFarmaRes oldProdProxy = new prod.elrilio.wsFarmaRes.WSFarmaRes();
                    result = oldProdProxy.LogOut_Usuario(usr.NombreUsuario, usr.ClaveAcceso, usr.idSession);
                    break;
                case "OLD_TEST":
                    test.elrilio.wsFarmaRes.WSFarmaRes oldTestProxy = new test.elrilio.wsFarmaRes.WSFarmaRes();
                    result = oldTestProxy.LogOut_Usuario(usr.NombreUsuario, usr.ClaveAcceso, usr.idSession);
                    break;

                default:
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }

            return result;
        }
        /// <summary>
        /// Returns the DataSet the selected service sends for idLog, passing true as the second
        /// argument. For OLD_PROD and OLD_TEST no call is made and null comes back.
        /// </summary>
        private static DataSet pvBuscarFarmaciaPorIdLog(int idLog)
        {
            DataSet data = null;

            switch (ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 proxyProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    data = proxyProd.BuscarFarmaciaPorIdLog(idLog, true);
                    break;
                case "TEST":
                    wsFarmaResV2_Test.wsFarmaResV2 proxyTest = new wsFarmaResV2_Test.wsFarmaResV2();
                    data = proxyTest.BuscarFarmaciaPorIdLog(idLog, true);
                    break;
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 proxyLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    data = proxyLocal.BuscarFarmaciaPorIdLog(idLog, true);
                    break;
                case "OLD_PROD":
                    break;
                case "OLD_TEST":
                    break;

                default:
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }

            return data;
        }

        // Métodos públicos para el manejo de los datos del usuario
        public static Entities.Usuario ValidarUsuario(string nombreUsuario, string clave)
        {
            try
            {
                // Counts failed attempts; the loop condition increments it only after a failure,
                // so it also caps the total at five attempts.
                int reintentos = 0;
                Entities.Usuario uInfo = null;
                Exception lastExc;

                do
                {
                    // Cleared at the start of each attempt so that one success after earlier
                    // failures ends the loop.
                    lastExc = null;

                    try
                    {// TRATANDO DE Ejecutar
                        uInfo = pvValidarUsuario(nombreUsuario, clave);
                    }
                    catch (Exception exc)
                    {// Error al Ejecutar
                        lastExc = exc;
                    }

                    // The pause runs after every failure, including the fifth, so five failures
                    // block the calling thread for about ten seconds before the throw below.
                    if (lastExc != null)
                    {
                        // Temporizador durante 2 segundos
                        var sBeldeno = Stopwatch.StartNew();
                        Thread.Sleep(2000);
                        sBeldeno.Stop();
                    }
                } while ((lastExc != null) && (++reintentos < 5));

                // Trace: attempts 1 to 5 all fail; after the fifth, ++reintentos makes 5, the loop
                // stops and this branch throws with the last error as inner exception. If attempt
                // 3 succeeds instead, lastExc is null, the loop exits with reintentos at 2, and
                // this branch is skipped.
                if ((reintentos == 5) && (lastExc != null))
                {// No se pudo Ejecutar
                    throw new Exception("Error al validar usuario. innerExc. reintentos: " + reintentos + ". nombreUsuario: " + nombreUsuario, lastExc);
                }

                // The value comes from whichever attempt succeeded; earlier failed attempts do not
                // change uInfo.
                return uInfo;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Retry wrapper around pvVerificaSesion with the same five-attempt, two-second scheme as
        /// ValidarUsuario.
        /// </summary>
        public static bool VerificaSesion(int idSession)
        {
            try
            {
                int reintentos = 0;
                // The nullable type marks that no attempt has succeeded yet; it gets a value only
                // when pvVerificaSesion returns.
                bool? result = null;
                Exception lastExc;

                do
                {
                    lastExc = null;

                    try
                    {// TRATANDO DE Ejecutar
                        result = pvVerificaSesion(idSession);
                    }
                    catch (Exception exc)
                    {// Error al Ejecutar
                        lastExc = exc;
                    }

                    if (lastExc != null)
                    {
                        // Temporizador durante 2 segundos
                        var sBeldeno = Stopwatch.StartNew();
                        Thread.Sleep(2000);
                        sBeldeno.Stop();
                    }
                } while ((lastExc != null) && (++reintentos < 5));

                if ((reintentos == 5) && (lastExc != null))
                {// No se pudo Ejecutar
                    throw new Exception("Error al validar verificar sesion.", lastExc);
                }

                // Reached only after a successful attempt, because five failures throw above, so
                // result has a value here.
                return result.Value;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Retry wrapper around pvLogOut. The usr argument is expected to be the object returned by
        /// ValidarUsuario, since its session id and credentials are what the service receives.
        /// </summary>
        public static string LogOut(Entities.Usuario usr)
        {
            try
            {
                int reintentos = 0;
                // Starts empty and is replaced by the service's reply on the first attempt that
                // succeeds.
                string result = string.Empty;
                Exception lastExc;

                do
                {
                    lastExc = null;

                    try
                    {// TRATANDO DE Ejecutar
                        result = pvLogOut(usr);
                    }
                    catch (Exception exc)
                    {// Error al Ejecutar
                        lastExc = exc;
                    }

                    if (lastExc != null)
                    {
                        // Temporizador durante 2 segundos
                        var sBeldeno = Stopwatch.StartNew();
                        Thread.Sleep(2000);
                        sBeldeno.Stop();
                    }
                } while ((lastExc != null) && (++reintentos < 5));

                if ((reintentos == 5) && (lastExc != null))
                {// No se pudo Ejecutar
                    throw new Exception("Error al cerrar sesión.", lastExc);
                }

                return result;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Retry wrapper around pvBuscarFarmaciaPorIdLog. Only exceptions trigger a retry; a null
        /// DataSet counts as success.
        /// </summary>
        public static DataSet BuscarFarmaciaPorIdLog(int idLog)
        {
            try
            {
                int reintentos = 0;
                DataSet result = null;
                Exception lastExc;

                do
                {
                    lastExc = null;

                    try
                    {// TRATANDO DE Ejecutar
                        result = pvBuscarFarmaciaPorIdLog(idLog);
                    }
                    catch (Exception exc)
                    {// Error al Ejecutar
                        lastExc = exc;
                    }

                    if (lastExc != null)
                    {
                        // Temporizador durante 2 segundos
                        var sBeldeno = Stopwatch.StartNew();
                        Thread.Sleep(2000);
                        sBeldeno.Stop();
                    }
                } while ((lastExc != null) && (++reintentos < 5));

                if ((reintentos == 5) && (lastExc != null))
                {// No se pudo Ejecutar
                    throw new Exception("Error al Buscar Farmacia Por IdLog.", lastExc);
                }

                // Null when the setting is OLD_PROD or OLD_TEST, or when the service itself
                // returns null, so callers must check before use.
                return result;
            }
            catch
            {
                throw;
            }
        }

    } // END class Usuario
} // END namespace SYVODEX.Residente.Core
