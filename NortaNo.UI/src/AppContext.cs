using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using NortaNo.Core.Licensing;
using NortaNo.Data;
using NortaNo.Data.InMemory;

namespace NortaNo.UI
{
    /// <summary>
    /// Contenedor de repositorios compartido por todos los formularios.
    /// Hoy usa implementaciones en memoria; al pasar a SQL basta con
    /// cambiar <see cref="Inicializar"/>.
    /// </summary>
    public static class AppContext
    {
        public static IClienteRepository Clientes { get; private set; }
        public static IProductoRepository Productos { get; private set; }
        public static IUsuarioRepository Usuarios { get; private set; }
        public static IVentaRepository Ventas { get; private set; }

        /// <summary>Guardián de la suscripción del programa (consulta al servidor al abrir).</summary>
        public static LicenseManager Licencia { get; private set; }

        /// <summary>
        /// This must run before any form touches these properties. A second call replaces every
        /// repository and the license manager with new instances.
        /// </summary>
        public static void Inicializar()
        {
            Clientes = new InMemoryClienteRepository();
            Productos = new InMemoryProductoRepository();
            Usuarios = new InMemoryUsuarioRepository();
            // Ventas receives the product repository, so Productos is built first.
            Ventas = new InMemoryVentaRepository(Productos);

            // AppSettings yields null for a missing key. Both values reach LicenseManager exactly
            // as read.
            string serverUrl = ConfigurationManager.AppSettings["LicenseServerUrl"];
            string licenseKey = ConfigurationManager.AppSettings["LicenseKey"];
            // The state file sits beside the executable.
            string statePath = Path.Combine(Application.StartupPath, "license-state.txt");

            Licencia = new LicenseManager(serverUrl, licenseKey, statePath);
        }

        /// <summary>
        /// True si la instalación tiene licencia vencida (modo de solo lectura).
        /// </summary>
        public static bool ModoSoloLectura()
        {
            // Before Inicializar runs, Licencia is null and the app counts as writable.
            return Licencia != null && Licencia.IsReadOnly();
        }
    }
}
