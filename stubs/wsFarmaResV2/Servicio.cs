// Stand-in for the remote wsFarmaResV2 and WSFarmaRes web services: the same SOAP calls, working on
// datos.xml beside the program (users, versions, remote operations). What a run changes (sessions,
// access records, configurations, operations done) is written to datos.estado.xml.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;

namespace wsFarmaResV2.Stub
{
    [ServiceContract(Namespace = "http://tempuri.org/"), XmlSerializerFormat]
    public interface IWSFarmaRes
    {
        [OperationContract(Action = "http://tempuri.org/Validar_Usuario_Contrasena")]
        string Validar_Usuario_Contrasena(string nombreUsuario, string clave);

        [OperationContract(Action = "http://tempuri.org/LogOut_Usuario")]
        string LogOut_Usuario(string nombreUsuario, string clave, string idSession);
    }

    [ServiceContract(Namespace = "http://tempuri.org/"), XmlSerializerFormat]
    public interface IwsFarmaResV2 : IWSFarmaRes
    {
        [OperationContract(Action = "http://tempuri.org/getLastVersionResidenteNet")]
        DataSet getLastVersionResidenteNet();

        [OperationContract(Action = "http://tempuri.org/getLastVersionResidenteNetBySession")]
        DataSet getLastVersionResidenteNetBySession(int idSession, bool residenteNet);

        [OperationContract(Action = "http://tempuri.org/getInfoVersionResidenteNet")]
        DataSet getInfoVersionResidenteNet(string version);

        [OperationContract(Action = "http://tempuri.org/guardarDatosAcceso2")]
        int guardarDatosAcceso2(string usuario, string version, string osVersion, DateTime creacionExe, bool residenteNet, string nombreEquipo, string aplicacion);

        [OperationContract(Action = "http://tempuri.org/setConfiguracionResidenteNet")]
        void setConfiguracionResidenteNet(string xmlConfig, int idSession, bool residenteNet);

        [OperationContract(Action = "http://tempuri.org/getConfiguracionResidenteNet")]
        string getConfiguracionResidenteNet(int idSession, bool residenteNet);

        [OperationContract(Action = "http://tempuri.org/CheckOperacionesRemotas")]
        DataSet CheckOperacionesRemotas(string usuario, string machine);

        [OperationContract(Action = "http://tempuri.org/OperacionRemotaConcluida")]
        void OperacionRemotaConcluida(long idOperacionRemota, bool concluida);

        [OperationContract(Action = "http://tempuri.org/VerificaSesionUsuario")]
        bool VerificaSesionUsuario(int idSession, bool residenteNet);

        [OperationContract(Action = "http://tempuri.org/BuscarFarmaciaPorIdLog")]
        DataSet BuscarFarmaciaPorIdLog(int idLog, bool residenteNet);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class Servicio : IwsFarmaResV2
    {
        private readonly DataSet datos = new DataSet("datos");
        private readonly string archivoEstado;

        public Servicio(string carpeta)
        {
            Tabla("Usuarios", "nombreUsuario", "clave", "farmacia");
            Tabla("Sesiones", "idSession:int", "nombreUsuario", "abierta:bool");
            Tabla("Accesos", "idLog:int", "usuario", "version", "osVersion", "creacionExe:DateTime", "residenteNet:bool", "nombreEquipo", "aplicacion", "fecha:DateTime");
            Tabla("Configuraciones", "nombreUsuario", "xmlConfig");
            Tabla("Versiones", "idVersion:int", "appName", "version", "fechaAlta:DateTime", "reemplazoObligatorio:bool", "urlDescarga", "ProductCodeAnterior", "ProductCodeActual");
            Tabla("OperacionesRemotas", "idOperacionRemota:long", "usuario", "machine", "operacion", "concluida:bool");
            datos.ReadXml(Path.Combine(carpeta, "datos.xml"), XmlReadMode.IgnoreSchema);
            archivoEstado = Path.Combine(carpeta, "datos.estado.xml");
            Guardar();
        }

        public string Validar_Usuario_Contrasena(string nombreUsuario, string clave)
        {
            if (!ValidarClave(nombreUsuario, clave))
                return "F";
            int idSession = datos.Tables["Sesiones"].Rows.Count + 1;
            datos.Tables["Sesiones"].Rows.Add(idSession, nombreUsuario, true);
            Guardar();
            return idSession.ToString();
        }

        public string LogOut_Usuario(string nombreUsuario, string clave, string idSession)
        {
            int id;
            DataRow sesion = int.TryParse(idSession, out id) ? SesionAbierta(id) : null;
            if (sesion == null || (string)sesion["nombreUsuario"] != nombreUsuario || !ValidarClave(nombreUsuario, clave))
                return "F";
            sesion["abierta"] = false;
            Guardar();
            return "T";
        }

        public bool VerificaSesionUsuario(int idSession, bool residenteNet)
        {
            return SesionAbierta(idSession) != null;
        }

        public DataSet getLastVersionResidenteNet()
        {
            return Resultado("Versiones", datos.Tables["Versiones"].Select().GroupBy(v => (string)v["appName"]).Select(g => g.OrderBy(v => (int)v["idVersion"]).Last()));
        }

        public DataSet getLastVersionResidenteNetBySession(int idSession, bool residenteNet)
        {
            UsuarioDeSesion(idSession);
            return getLastVersionResidenteNet();
        }

        public DataSet getInfoVersionResidenteNet(string version)
        {
            return Resultado("Versiones", datos.Tables["Versiones"].Select().Where(v => (string)v["version"] == version));
        }

        public int guardarDatosAcceso2(string usuario, string version, string osVersion, DateTime creacionExe, bool residenteNet, string nombreEquipo, string aplicacion)
        {
            int idLog = datos.Tables["Accesos"].Rows.Count + 1;
            datos.Tables["Accesos"].Rows.Add(idLog, usuario, version, osVersion, creacionExe, residenteNet, nombreEquipo, aplicacion, DateTime.Now);
            Guardar();
            return idLog;
        }

        public DataSet BuscarFarmaciaPorIdLog(int idLog, bool residenteNet)
        {
            var farmacias = from a in datos.Tables["Accesos"].Select()
                            join u in datos.Tables["Usuarios"].Select() on (string)a["usuario"] equals (string)u["nombreUsuario"]
                            where (int)a["idLog"] == idLog
                            select u;
            return Resultado("Usuarios", farmacias);
        }

        public void setConfiguracionResidenteNet(string xmlConfig, int idSession, bool residenteNet)
        {
            string nombreUsuario = UsuarioDeSesion(idSession);
            foreach (DataRow anterior in datos.Tables["Configuraciones"].Select().Where(c => (string)c["nombreUsuario"] == nombreUsuario).ToList())
                datos.Tables["Configuraciones"].Rows.Remove(anterior);
            datos.Tables["Configuraciones"].Rows.Add(nombreUsuario, xmlConfig);
            Guardar();
        }

        public string getConfiguracionResidenteNet(int idSession, bool residenteNet)
        {
            string nombreUsuario = UsuarioDeSesion(idSession);
            DataRow configuracion = datos.Tables["Configuraciones"].Select().FirstOrDefault(c => (string)c["nombreUsuario"] == nombreUsuario);
            return configuracion == null ? "" : (string)configuracion["xmlConfig"];
        }

        public DataSet CheckOperacionesRemotas(string usuario, string machine)
        {
            return Resultado("OperacionesRemotas", datos.Tables["OperacionesRemotas"].Select().Where(o => (string)o["usuario"] == usuario && (string)o["machine"] == machine && !(bool)o["concluida"]));
        }

        public void OperacionRemotaConcluida(long idOperacionRemota, bool concluida)
        {
            DataRow operacion = datos.Tables["OperacionesRemotas"].Select().FirstOrDefault(o => (long)o["idOperacionRemota"] == idOperacionRemota);
            if (operacion == null)
                throw new FaultException("No existe la operación remota " + idOperacionRemota);
            operacion["concluida"] = concluida;
            Guardar();
        }

        private bool ValidarClave(string nombreUsuario, string clave)
        {
            return datos.Tables["Usuarios"].Select().Any(u => (string)u["nombreUsuario"] == nombreUsuario && (string)u["clave"] == clave);
        }

        private DataRow SesionAbierta(int idSession)
        {
            return datos.Tables["Sesiones"].Select().FirstOrDefault(s => (int)s["idSession"] == idSession && (bool)s["abierta"]);
        }

        private string UsuarioDeSesion(int idSession)
        {
            DataRow sesion = SesionAbierta(idSession);
            if (sesion == null)
                throw new FaultException("La sesión " + idSession + " no está abierta.");
            return (string)sesion["nombreUsuario"];
        }

        /// <summary>
        /// A copy of the rows in a DataSet of their own, with the table's columns and types.
        /// </summary>
        private DataSet Resultado(string tabla, IEnumerable<DataRow> filas)
        {
            DataSet resultado = new DataSet("datos");
            DataTable copia = datos.Tables[tabla].Clone();
            resultado.Tables.Add(copia);
            foreach (DataRow fila in filas)
                copia.ImportRow(fila);
            return resultado;
        }

        /// <summary>
        /// Columns are "name" (text) or "name:type" with type int, long, bool or DateTime.
        /// </summary>
        private void Tabla(string nombre, params string[] columnas)
        {
            DataTable tabla = datos.Tables.Add(nombre);
            foreach (string columna in columnas)
            {
                string[] partes = columna.Split(':');
                Type tipo = partes.Length == 1 ? typeof(string) : Type.GetType("System." + partes[1].Replace("int", "Int32").Replace("long", "Int64").Replace("bool", "Boolean"));
                tabla.Columns.Add(partes[0], tipo);
            }
        }

        private void Guardar()
        {
            datos.WriteXml(archivoEstado);
        }
    }
}
