// Stand-in for the licence server, so that the program can be tried on this machine; it is not
// the real licence service. It answers every heartbeat (POST /api/license/heartbeat) with a
// refusal, "valid": false and a reason, whatever key it is sent: it makes no key valid.
// It listens on the URL given as its first argument, by default the LicenseServerUrl that
// NortaNo.UI/App.config ships with.
using System;
using System.Net;
using System.Text;

namespace NortaNo.Stubs
{
    internal static class Program
    {
        static void Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : "http://localhost:8765";
            var listener = new HttpListener();
            listener.Prefixes.Add(url.TrimEnd('/') + "/");
            listener.Start();
            Console.WriteLine("Servidor de licencias de prueba en " + url + ": rechaza toda licencia.");

            while (true)
            {
                HttpListenerContext contexto = listener.GetContext();
                bool latido = contexto.Request.HttpMethod == "POST"
                    && contexto.Request.Url.AbsolutePath == "/api/license/heartbeat";
                string cuerpo = latido
                    ? "{\"valid\": false, \"reason\": \"Licencia rechazada: el servidor de prueba no valida ninguna clave.\"}"
                    : "{\"error\": \"No encontrado\"}";
                Console.WriteLine(contexto.Request.HttpMethod + " " + contexto.Request.Url.AbsolutePath + (latido ? ": rechazado" : ": no encontrado"));

                byte[] bytes = Encoding.UTF8.GetBytes(cuerpo);
                contexto.Response.StatusCode = latido ? 403 : 404;
                contexto.Response.ContentType = "application/json";
                contexto.Response.ContentLength64 = bytes.Length;
                contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
                contexto.Response.Close();
            }
        }
    }
}
