/*
 * Wraps calls to a web service proxy for version checks, access records, per-session configuration
 * and remote operations. Each private pv method reads the activeService app setting and
 * upper-cases it. PROD, TEST and LOCAL send the call to one of three proxy classes, while OLD_PROD
 * and OLD_TEST make no call and yield an empty or null result. Each public method of the same name
 * runs its pv method in a loop of up to five attempts with a two-second pause after each failure,
 * then throws a wrapped exception. The parameterless AgentVersionCheck has no loop, and a new
 * proxy instance is built on every attempt, so nothing is kept between calls.
 */
namespace SYVODEX.Residente.Core
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Threading;

    /// <summary>
    /// Every member is static and the class has no fields, so the only input shared between calls
    /// is the activeService setting read at the start of each private method.
    /// </summary>
    public class AppVersion
    {
        /// <summary>
        /// Unlike the session overload further down, this calls getLastVersionResidenteNet once
        /// with no retry, so any proxy or configuration failure reaches the caller at once. Under
        /// OLD_PROD or OLD_TEST it returns the new DataSet created below, which has no tables.
        /// </summary>
        public static DataSet AgentVersionCheck()
        {
            DataSet dataSet = new DataSet();
            // A missing activeService key gives null here, and ToUpper then throws
            // NullReferenceException before any case is tested. Because of ToUpper, a setting of
            // "prod" or "Prod" selects the PROD case.
            switch (System.Configuration.ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 wsResidenteProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    dataSet = wsResidenteProd.getLastVersionResidenteNet();
                    break;
                case "TEST":
                    wsFarmaResV2_Test.wsFarmaResV2 wsResidenteTest = new wsFarmaResV2_Test.wsFarmaResV2();
                    dataSet = wsResidenteTest.getLastVersionResidenteNet();
                    break;
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 wsResidenteLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    dataSet = wsResidenteLocal.getLastVersionResidenteNet();
                    break;
                // The OLD_* values are accepted but make no call, so dataSet stays the empty
                // instance created above.
                case "OLD_PROD":
                case "OLD_TEST":
                    break;
                default:
                    // Any value not listed above ends here, so a typo in the setting fails on the
                    // first call.
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }
            return dataSet;
        }

        /// <summary>
        /// Session-scoped version lookup that passes idSession and a true flag to
        /// getLastVersionResidenteNetBySession on the chosen proxy. It is reached only through the
        /// public AgentVersionCheck(int), which adds the retry loop.
        /// </summary>
        private static DataSet pvAgentVersionCheck(int idSession)
        {
            DataSet dataSet = new DataSet();
            switch (System.Configuration.ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 wsResidenteProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    dataSet = wsResidenteProd.getLastVersionResidenteNetBySession(idSession, true);
                    break;
                case "TEST":
                    wsFarmaResV2_Test.wsFarmaResV2 wsResidenteTest = new wsFarmaResV2_Test.wsFarmaResV2();
                    dataSet = wsResidenteTest.getLastVersionResidenteNetBySession(idSession, true);
                    break;
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 wsResidenteLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    dataSet = wsResidenteLocal.getLastVersionResidenteNetBySession(idSession, true);
                    break;
                case "OLD_PROD":
                case "OLD_TEST":
                    break;
                default:
                    // Through the public wrapper, this configuration error is caught and retried
                    // like any other failure, so it surfaces only after five attempts and about
                    // ten seconds, as the InnerException of the wrapper's own exception.
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }
            return dataSet;
        }

        /// <summary>
        /// Version is passed to the proxy as is, with no check for null or empty, and the DataSet
        /// the service returns is handed back unchanged.
        /// </summary>
        private static DataSet pvGetInfoVersionResidenteNet(string Version)
        {
            DataSet dataSet = new DataSet();
            switch (System.Configuration.ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 wsResidenteProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    dataSet = wsResidenteProd.getInfoVersionResidenteNet(Version);
                    break;
                case "TEST":
                    wsFarmaResV2_Test.wsFarmaResV2 wsResidenteTest = new wsFarmaResV2_Test.wsFarmaResV2();
                    dataSet = wsResidenteTest.getInfoVersionResidenteNet(Version);
                    break;
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 wsResidenteLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    dataSet = wsResidenteLocal.getInfoVersionResidenteNet(Version);
                    break;
                case "OLD_PROD":
                case "OLD_TEST":
                    break;
                default:
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }
            return dataSet;
        }

        /// <summary>
        /// Sends the access record with the flag set to true and the fixed tag "SYVODEX". The
        /// OLD_* values skip it silently, so nothing is recorded.
        /// </summary>
        private static void pvGuardarDatosAcceso(string usuario, string version, string osVersion, DateTime creacionExe, string nombreEquipo)
        {
            // The same activeService switch as the other methods chooses the proxy; the OLD_*
            // cases fall through to break, so no access record is sent for them.
            switch (System.Configuration.ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 wsResidenteProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    wsResidenteProd.guardarDatosAcceso2(usuario, version, osVersion, creacionExe, true, nombreEquipo, "SYVODEX");
                    break;
                case "TEST":
                    wsFarmaResV2_Local.wsFarmaResV2 wsResidenteTest = new wsFarmaResV2_Local.wsFarmaResV2();
                    wsResidenteTest.guardarDatosAcceso2(usuario, version, osVersion, creacionExe, true, nombreEquipo, "SYVODEX");
                    break;
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 wsResidenteLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    wsResidenteLocal.guardarDatosAcceso2(usuario, version, osVersion, creacionExe, true, nombreEquipo, "SYVODEX");
                    break;
                case "OLD_PROD":
                case "OLD_TEST":
                    break;
                default:
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }
        }

        /// <summary>
        /// Sends xmlConfigActual for the session with a true flag and returns nothing, so success
        /// means only that the proxy call did not throw.
        /// </summary>
        private static void pvSetConfiguracionResidenteNet(string xmlConfigActual, int idSession)
        {
            switch (System.Configuration.ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 wsResidenteProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    wsResidenteProd.setConfiguracionResidenteNet(xmlConfigActual, idSession, true);
                    break;
                case "TEST":
                    wsFarmaResV2_Test.wsFarmaResV2 wsResidenteTest = new wsFarmaResV2_Test.wsFarmaResV2();
                    wsResidenteTest.setConfiguracionResidenteNet(xmlConfigActual, idSession, true);
                    break;
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 wsResidenteLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    wsResidenteLocal.setConfiguracionResidenteNet(xmlConfigActual, idSession, true);
                    break;
                case "OLD_PROD":
                case "OLD_TEST":
                    break;
                default:
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }
        }

        /// <summary>
        /// Each case returns straight from the proxy call, so no local result is needed. The string
        /// is whatever the service sends back.
        /// </summary>
        private static string pvGetConfiguracionResidenteNet(int idSession)
        {
            switch (System.Configuration.ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 wsResidenteProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    return wsResidenteProd.getConfiguracionResidenteNet(idSession, true);
                case "TEST":
                    wsFarmaResV2_Test.wsFarmaResV2 wsResidenteTest = new wsFarmaResV2_Test.wsFarmaResV2();
                    return wsResidenteTest.getConfiguracionResidenteNet(idSession, true);
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 wsResidenteLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    return wsResidenteLocal.getConfiguracionResidenteNet(idSession, true);
                case "OLD_PROD":
                case "OLD_TEST":
                    // Under the OLD_* values the caller gets an empty string, the same value an
                    // empty stored configuration would give.
                    return "";
                default:
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }
        }

        /// <summary>
        /// TEST and LOCAL share one case label here and both use the Local proxy; only PROD uses
        /// the Prod proxy.
        /// </summary>
        private static DataSet pvCheckOperacionesRemotas(string usuario, string machine)
        {
            switch (System.Configuration.ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 wsResidenteProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    return wsResidenteProd.CheckOperacionesRemotas(usuario, machine);
                case "TEST":
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 wsResidenteLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    return wsResidenteLocal.CheckOperacionesRemotas(usuario, machine);
                case "OLD_PROD":
                case "OLD_TEST":
                    // OLD_* returns null rather than an empty DataSet, so callers of
                    // CheckOperacionesRemotas must allow for a null result.
                    return null;
                default:
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }
        }

        /// <summary>
        /// Reports idOperacionRemota as concluded with a true flag. As in
        /// pvCheckOperacionesRemotas, TEST and LOCAL both use the Local proxy, so under either
        /// setting the lookup and this report reach the same proxy class.
        /// </summary>
        private static void pvOperacionRemotaConcluida(long idOperacionRemota)
        {
            switch (System.Configuration.ConfigurationManager.AppSettings["activeService"].ToUpper())
            {
                case "PROD":
                    wsFarmaResV2_Prod.wsFarmaResV2 wsResidenteProd = new wsFarmaResV2_Prod.wsFarmaResV2();
                    wsResidenteProd.OperacionRemotaConcluida(idOperacionRemota, true);
                    break;
                case "TEST":
                case "LOCAL":
                    wsFarmaResV2_Local.wsFarmaResV2 wsResidenteLocal = new wsFarmaResV2_Local.wsFarmaResV2();
                    wsResidenteLocal.OperacionRemotaConcluida(idOperacionRemota, true);
                    break;
                case "OLD_PROD":
                case "OLD_TEST":
                    break;
                default:
                    throw new Exception("Error en la configuración, la clave activeService contiene un valor incorrecto");
            }
        }

        /// <summary>
        /// Retry wrapper around pvAgentVersionCheck. The same loop is repeated in every public
        /// method below, differing only in the private call, whether a result is kept, and the
        /// message text.
        /// </summary>
        public static DataSet AgentVersionCheck(int idSession)
        {
            try
            {
                // index counts failed attempts. It rises only after a failure, because a success
                // leaves the loop through break before the while test runs.
                int index = 0;
                DataSet result = null;
                Exception exception;
                do
                {
                    // Cleared at the start of each pass, so the test after the loop sees only the
                    // outcome of the last attempt.
                    exception = null;
                    try
                    {
                        result = pvAgentVersionCheck(idSession);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }
                    // Any exception type is treated as a reason to retry, whether it comes from
                    // the network, the service or the configuration switch.
                    if (exception != null)
                    {
                        // Thread.Sleep blocks the calling thread for two seconds after every
                        // failure, including the fifth, so five failures cost about ten seconds of
                        // waiting plus the time of the calls themselves.
                        Stopwatch stopWatch = Stopwatch.StartNew();
                        Thread.Sleep(2000);
                        stopWatch.Stop();
                    }
                    else
                        break;
                } while (++index < 5);
                // Trace: five failures take index from 0 to 5 and exit with exception set, so this
                // throws; a success on the third attempt breaks with index at 2 and skips it. Only
                // the last failure is kept, as the InnerException.
                if (index == 5 && exception != null)
                {
                    throw new Exception("Error al verificar versión residente.", exception);
                }
                // On success this is the proxy's DataSet; under OLD_* it is the empty DataSet from
                // pvAgentVersionCheck.
                return result;
            }
            catch
            {
                // The bare throw rethrows with the original stack trace, so the wrapped exception
                // reaches the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Retries pvGetInfoVersionResidenteNet up to five times. result stays null only when every
        /// attempt fails, and then the throw replaces the return.
        /// </summary>
        public static DataSet GetInfoVersionResidenteNet(string Version)
        {
            try
            {
                int index = 0;
                DataSet result = null;
                Exception exception;
                do
                {
                    exception = null;
                    try
                    {
                        result = pvGetInfoVersionResidenteNet(Version);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }
                    if (exception != null)
                    {
                        Stopwatch stopWatch = Stopwatch.StartNew();
                        Thread.Sleep(2000);
                        stopWatch.Stop();
                    }
                    else
                        break;
                } while (++index < 5);
                // Same exit test as the other wrappers: it throws only after all five attempts
                // have failed.
                if (index == 5 && exception != null)
                {
                    throw new Exception("Error al obtener info versión residente.", exception);
                }
                return result;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns nothing, so the only sign of failure a caller gets is the exception thrown after
        /// five failed attempts. Each retry calls pvGuardarDatosAcceso again with the same
        /// arguments.
        /// </summary>
        public static void GuardarDatosAcceso(string usuario, string version, string osVersion, DateTime creacionExe, string nombreEquipo)
        {
            try
            {
                int index = 0;
                Exception exception;
                do
                {
                    exception = null;
                    try
                    {
                        pvGuardarDatosAcceso(usuario, version, osVersion, creacionExe, nombreEquipo);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }
                    if (exception != null)
                    {
                        Stopwatch stopWatch = Stopwatch.StartNew();
                        Thread.Sleep(2000);
                        stopWatch.Stop();
                    }
                    else
                        break;
                } while (++index < 5);
                // The earlier four failures are discarded, and the last one becomes the
                // InnerException.
                if (index == 5 && exception != null)
                {
                    throw new Exception("Error al Guardar datos de acceso residente.", exception);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retries saving xmlConfigActual for idSession. Each attempt builds a new proxy inside
        /// pvSetConfiguracionResidenteNet and sends the full XML again.
        /// </summary>
        public static void SetConfiguracionResidenteNet(string xmlConfigActual, int idSession)
        {
            try
            {
                int index = 0;
                Exception exception;
                do
                {
                    exception = null;
                    try
                    {
                        pvSetConfiguracionResidenteNet(xmlConfigActual, idSession);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }
                    if (exception != null)
                    {
                        Stopwatch stopWatch = Stopwatch.StartNew();
                        Thread.Sleep(2000);
                        stopWatch.Stop();
                    }
                    else
                        break;
                } while (++index < 5);
                if (index == 5 && exception != null)
                {
                    // Thrown only when the fifth attempt has also failed; a success on any earlier
                    // attempt returns with no error.
                    throw new Exception("Error al guardar configuracion de residente.", exception);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retries reading the stored configuration for idSession, with the same five attempts and
        /// two-second pauses as the other wrappers.
        /// </summary>
        public static string GetConfiguracionResidenteNet(int idSession)
        {
            try
            {
                int index = 0;
                // Starts as string.Empty, but any path that reaches the return has assigned it
                // from pvGetConfiguracionResidenteNet, since five failures throw instead.
                string result = string.Empty;
                Exception exception;
                do
                {
                    exception = null;
                    try
                    {
                        result = pvGetConfiguracionResidenteNet(idSession);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }
                    if (exception != null)
                    {
                        Stopwatch stopWatch = Stopwatch.StartNew();
                        Thread.Sleep(2000);
                        stopWatch.Stop();
                    }
                    else
                        break;
                } while (++index < 5);
                if (index == 5 && exception != null)
                {
                    throw new Exception("Error al obtener configuración del residente.", exception);
                }
                return result;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retries the remote-operations lookup for usuario and machine.
        /// </summary>
        public static DataSet CheckOperacionesRemotas(string usuario, string machine)
        {
            try
            {
                int index = 0;
                DataSet result = null;
                Exception exception;
                do
                {
                    exception = null;
                    try
                    {
                        result = pvCheckOperacionesRemotas(usuario, machine);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }
                    if (exception != null)
                    {
                        Stopwatch stopWatch = Stopwatch.StartNew();
                        Thread.Sleep(2000);
                        stopWatch.Stop();
                    }
                    else
                        break;
                } while (++index < 5);
                if (index == 5 && exception != null)
                {
                    throw new Exception("Error al buscar operaciones remotas.", exception);
                }
                // May be null under OLD_PROD or OLD_TEST, because pvCheckOperacionesRemotas
                // returns null for them.
                return result;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retries reporting idOperacionRemota as concluded and returns nothing; a failure shows
        /// only as the exception after five attempts.
        /// </summary>
        public static void OperacionRemotaConcluida(long idOperacionRemota)
        {
            try
            {
                int index = 0;
                Exception exception;
                do
                {
                    exception = null;
                    try
                    {
                        pvOperacionRemotaConcluida(idOperacionRemota);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                    }
                    if (exception != null)
                    {
                        Stopwatch stopWatch = Stopwatch.StartNew();
                        Thread.Sleep(2000);
                        stopWatch.Stop();
                    }
                    else
                        break;
                } while (++index < 5);
                if (index == 5 && exception != null)
                {
                    // Only the last of the five exceptions is kept as the inner exception; its
                    // message is the only detail on why the report failed.
                    throw new Exception("Error al concluir operación remota.", exception);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
