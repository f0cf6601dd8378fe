// Stand-in for the remote wsFarmaResV2 web service (and the older WSFarmaRes), which can't be had
// here: hosts both on this machine with WCF, and serves over plain HTTP the files of descargas\
// (the installers that urlDescarga names) and a page for UrlToCheckInternet. Runs until stopped.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.ServiceModel;

namespace wsFarmaResV2.Stub
{
    static class Program
    {
        static void Main()
        {
            string urlBase = ConfigurationManager.AppSettings["urlBase"];
            string carpeta = AppDomain.CurrentDomain.BaseDirectory;
            ServiceHost host = new ServiceHost(new Servicio(carpeta));
            host.AddServiceEndpoint(typeof(IwsFarmaResV2), new BasicHttpBinding(), urlBase + "wsFarmaResV2.asmx");
            host.AddServiceEndpoint(typeof(IWSFarmaRes), new BasicHttpBinding(), urlBase + "WSFarmaRes.asmx");
            host.Open();

            HttpListener archivos = new HttpListener();
            archivos.Prefixes.Add(ConfigurationManager.AppSettings["urlArchivos"]);
            archivos.Start();
            Console.WriteLine("Servicio de prueba escuchando en " + urlBase + " y " + ConfigurationManager.AppSettings["urlArchivos"]);
            while (true)
            {
                HttpListenerContext contexto = archivos.GetContext();
                string ruta = Path.Combine(carpeta, "descargas", Path.GetFileName(contexto.Request.Url.AbsolutePath));
                byte[] respuesta = System.Text.Encoding.UTF8.GetBytes("OK");
                if (File.Exists(ruta))
                    respuesta = File.ReadAllBytes(ruta);
                else if (contexto.Request.Url.AbsolutePath != "/")
                    contexto.Response.StatusCode = 404;
                contexto.Response.OutputStream.Write(respuesta, 0, respuesta.Length);
                contexto.Response.Close();
            }
        }
    }
}
