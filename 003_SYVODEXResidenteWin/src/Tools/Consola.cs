/*
 * Keeps an in-memory, timestamped message log shared through Instance, which the splash form later
 * dumps to a file via ListarInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYVODEX.Residente.Win.Tools
{
    public sealed class Consola
    {
        private List<String> listado
        {
            get;
            set;
        }

        public static Consola Instance
        {
            get
            {
                return _instance;
            }
        }

        private static readonly Consola _instance = new Consola();
        private MensajeConsola ultimoMensaje = new MensajeConsola();

        public Consola()
        {
            listado = new List<String>();
        }

        public void Add(String mensaje)
        {
            // A message equal to the last stored one is dropped if that one was stored two minutes
            // ago or less: "X" at 10:00 is kept, "X" at 10:01 is dropped, and "X" at 10:03 is kept
            // again. Because the initial last message is empty, an empty string added within two
            // minutes of construction is also dropped.
            if (!(ultimoMensaje.mensaje == mensaje && DateTime.Now.Subtract(ultimoMensaje.fechaHora.Value).TotalMinutes <= 2))
            {
                ultimoMensaje = new MensajeConsola(mensaje);
                listado.Add(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " - " + mensaje);
            }
        }

        public void Clean()
        {
            listado = new List<String>();
        }

        public String[] ListarInfo()
        {
            return listado.ToArray();
        }
    }

    public class MensajeConsola
    {
        public string mensaje { get; set; }
        public DateTime? fechaHora { get; set; }

        public MensajeConsola()
        {
            fechaHora = DateTime.Now;
            mensaje = string.Empty;
        }

        public MensajeConsola(string mensaje)
        {
            fechaHora = DateTime.Now;
            this.mensaje = mensaje;
        }
    }
}
