/*
 * Tests the licensing types over a real HTTP exchange. ServidorDePrueba returns whatever status
 * and JSON body a test sets, and xUnit builds a new LicenciaTests per test, so each test gets its
 * own server on a free loopback port and its own temporary state file. Manager writes a prior
 * state and last confirmation time to that file before building a LicenseManager, so every
 * CheckNow starts from a known position. The tests fix how server replies map to LicenseState,
 * when read-only mode applies, what survives a failed or unreadable check, and when StatusChanged
 * fires.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NortaNo.Core;
using NortaNo.Core.Licensing;
using Xunit;

namespace NortaNo.Tests
{
    /// <summary>
    /// A test helper, not the stand-in in stubs/: an HTTP listener on loopback that answers every
    /// request with the status and body the test sets, and remembers the last request.
    /// </summary>
    internal sealed class ServidorDePrueba : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public string Url { get; private set; }
        /// <summary>
        /// Estado and Respuesta are set by the test and read by the listener thread for each
        /// request.
        /// </summary>
        public int Estado = 200;
        public string Respuesta = "{}";
        /// <summary>
        /// Counted with Interlocked so a test can prove that no request was made at all.
        /// </summary>
        public int Peticiones;
        /// <summary>
        /// Method, path and body joined by spaces, so a test can compare the whole request as one
        /// string.
        /// </summary>
        public string UltimaPeticion;

        public ServidorDePrueba()
        {
            Url = "http://127.0.0.1:" + PuertoLibre();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            // A background thread, so a listener still waiting in GetContext never keeps the test
            // process alive.
            new Thread(Atender) { IsBackground = true }.Start();
        }

        public static int PuertoLibre()
        {
            // Port 0 lets the system pick any free port; the listener stops at once and only the
            // number is kept.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int puerto = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return puerto;
        }

        private void Atender()
        {
            while (true)
            {
                HttpListenerContext contexto;
                // GetContext throws once Dispose closes the listener; that exception is the loop's
                // only way out.
                try { contexto = _listener.GetContext(); }
                catch (Exception) { return; }
                using (var lector = new StreamReader(contexto.Request.InputStream))
                    UltimaPeticion = contexto.Request.HttpMethod + " " + contexto.Request.Url.AbsolutePath + " " + lector.ReadToEnd();
                Interlocked.Increment(ref Peticiones);
                byte[] bytes = Encoding.UTF8.GetBytes(Respuesta);
                // Any status goes out with the same body, so an error status such as 402 still
                // carries the JSON a test set.
                contexto.Response.StatusCode = Estado;
                contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
                contexto.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    public class LicenciaTests : IDisposable
    {
        /// <summary>
        /// A fresh file for each test instance, deleted in Dispose, so state one test writes never
        /// reaches another.
        /// </summary>
        private readonly string _archivo = Path.Combine(Path.GetTempPath(), "license-state-" + Guid.NewGuid() + ".txt");
        private readonly ServidorDePrueba _servidor = new ServidorDePrueba();

        public void Dispose()
        {
            _servidor.Dispose();
            File.Delete(_archivo);
        }

        private LicenseManager Manager(LicenseState estado, DateTime? ultimaConfirmacion, string clave = "CLAVE-1")
        {
            // The manager built next reports this saved state in Current, so this is how a test
            // sets the starting state.
            LicenseStateStore.Save(_archivo, new LicenseStatus { State = estado, LastGoodCheckinAt = ultimaConfirmacion });
            return new LicenseManager(_servidor.Url, clave, _archivo);
        }

        [Fact]
        public void IsReadOnly_SoloActivaOPruebaConfirmadaDentroDeLaGraciaPermiteEscribir()
        {
            // 2.9 days ago lies inside the 3-day grace window; 3.1 days ago, used below, lies
            // outside it.
            DateTime reciente = DateTime.UtcNow.AddDays(-2.9);
            // Suspended, Cancelled and Unknown are read-only even with a recent confirmation.
            foreach (var estado in new[] { LicenseState.Suspended, LicenseState.Cancelled, LicenseState.Unknown })
                Assert.True(new LicenseStatus { State = estado, LastGoodCheckinAt = reciente }.IsReadOnly(3));
            // Active with no recorded confirmation is read-only too: a null LastGoodCheckinAt
            // counts as outside the grace window.
            Assert.True(new LicenseStatus { State = LicenseState.Active }.IsReadOnly(3));
            Assert.False(new LicenseStatus { State = LicenseState.Trialing, LastGoodCheckinAt = reciente }.IsReadOnly(3));
            Assert.True(new LicenseStatus { State = LicenseState.Active, LastGoodCheckinAt = DateTime.UtcNow.AddDays(-3.1) }.IsReadOnly(3));
        }

        [Fact]
        public void LicenseStateStore_LeeLoGuardadoYUnArchivoAusenteComoDesconocido()
        {
            var hora = new DateTime(2026, 5, 1, 12, 30, 0, DateTimeKind.Utc);
            LicenseStateStore.Save(_archivo, new LicenseStatus { State = LicenseState.Trialing, LastGoodCheckinAt = hora });
            LicenseStatus leido = LicenseStateStore.Load(_archivo);
            Assert.Equal(LicenseState.Trialing, leido.State);
            Assert.Equal(hora, leido.LastGoodCheckinAt);

            // A missing file loads as Unknown with no confirmation rather than failing.
            File.Delete(_archivo);
            leido = LicenseStateStore.Load(_archivo);
            Assert.Equal(LicenseState.Unknown, leido.State);
            Assert.Null(leido.LastGoodCheckinAt);
        }

        [Fact]
        public void CheckNow_UnaRespuestaInvalidaCancelaYConservaLaUltimaConfirmacion()
        {
            DateTime confirmada = DateTime.UtcNow.AddHours(-1);
            LicenseManager manager = Manager(LicenseState.Active, confirmada);
            Assert.False(manager.IsReadOnly());
            _servidor.Respuesta = "{\"valid\": false, \"reason\": \"vencida\"}";

            manager.CheckNow();

            // The heartbeat is a POST to /api/license/heartbeat carrying the key as compact JSON.
            Assert.Equal("POST /api/license/heartbeat {\"licenseKey\":\"CLAVE-1\"}", _servidor.UltimaPeticion);
            Assert.Equal(LicenseState.Cancelled, manager.Current.State);
            // valid false moves the state to Cancelled but keeps the earlier confirmation time,
            // and the new state is written to the file right away.
            Assert.Equal(confirmada, manager.Current.LastGoodCheckinAt);
            Assert.True(manager.IsReadOnly());
            Assert.Equal(LicenseState.Cancelled, LicenseStateStore.Load(_archivo).State);
        }

        /// <summary>
        /// Traced rows: a status of suspended or cancelled wins over the subscription; otherwise a
        /// trialing subscription gives Trialing, and an unknown status with a null subscription
        /// gives Active.
        /// </summary>
        [Theory]
        [InlineData("suspended", "active", LicenseState.Suspended)]
        [InlineData("cancelled", "trialing", LicenseState.Cancelled)]
        [InlineData("active", "trialing", LicenseState.Trialing)]
        [InlineData("otro", null, LicenseState.Active)]
        public void CheckNow_UnaRespuestaValidaTraduceElEstado(string estado, string suscripcion, LicenseState esperado)
        {
            LicenseManager manager = Manager(LicenseState.Unknown, null);
            _servidor.Respuesta = "{\"valid\": true, \"status\": \"" + estado + "\", \"subscriptionStatus\": " +
                (suscripcion == null ? "null" : "\"" + suscripcion + "\"") + "}";

            manager.CheckNow();

            Assert.Equal(esperado, manager.Current.State);
            // Every valid reply records the current time as the last good check-in.
            Assert.True((DateTime.UtcNow - manager.Current.LastGoodCheckinAt.Value).TotalMinutes < 1);
        }

        [Fact]
        public void CheckNow_SoloUnaGraciaPositivaReemplazaLaAnterior()
        {
            LicenseManager manager = Manager(LicenseState.Active, DateTime.UtcNow);
            _servidor.Respuesta = "{\"valid\": true, \"graceDays\": 10}";
            manager.CheckNow();
            // CheckNow has just set the check-in to now, so it is pushed back 5 days by hand to
            // test the window.
            manager.Current.LastGoodCheckinAt = DateTime.UtcNow.AddDays(-5);
            Assert.False(manager.IsReadOnly());

            _servidor.Respuesta = "{\"valid\": true, \"graceDays\": 0}";
            manager.CheckNow();
            manager.Current.LastGoodCheckinAt = DateTime.UtcNow.AddDays(-5);
            // graceDays 0 is not positive, so the 10 from before still applies and 5 days stays
            // writable.
            Assert.False(manager.IsReadOnly());

            _servidor.Respuesta = "{\"valid\": true}";
            manager.CheckNow();
            manager.Current.LastGoodCheckinAt = DateTime.UtcNow.AddDays(-5);
            // With graceDays absent, the same 5-day age is read-only, so the window in use is then
            // shorter than 5 days.
            Assert.True(manager.IsReadOnly());
        }

        [Fact]
        public void CheckNow_LeeElCuerpoJsonDeUnEstadoDeError()
        {
            LicenseManager manager = Manager(LicenseState.Active, DateTime.UtcNow);
            // A 402 status with a JSON body is still read: the body, not the HTTP status, decides
            // the state.
            _servidor.Estado = 402;
            _servidor.Respuesta = "{\"valid\": true, \"status\": \"suspended\"}";
            manager.CheckNow();
            Assert.Equal(LicenseState.Suspended, manager.Current.State);
        }

        [Fact]
        public void CheckNow_SinServidorOConRespuestaIlegibleConservaElEstadoAnterior()
        {
            DateTime confirmada = DateTime.UtcNow.AddHours(-1);
            LicenseManager manager = Manager(LicenseState.Trialing, confirmada);
            _servidor.Respuesta = "no es json";
            // A body that isn't JSON leaves the previous state untouched.
            manager.CheckNow();
            Assert.Equal(LicenseState.Trialing, manager.Current.State);

            // Nothing listens on this port, so the connection fails and the state loaded from the
            // file, confirmation time included, stays in force.
            var sinServidor = new LicenseManager("http://127.0.0.1:" + ServidorDePrueba.PuertoLibre(), "CLAVE-1", _archivo);
            sinServidor.CheckNow();
            Assert.Equal(LicenseState.Trialing, sinServidor.Current.State);
            Assert.Equal(confirmada, sinServidor.Current.LastGoodCheckinAt);
            // Trialing confirmed an hour ago stays writable while the server can't be reached.
            Assert.False(sinServidor.IsReadOnly());
        }

        [Fact]
        public void CheckNow_AvisaSoloCuandoCambiaElModoDeSoloLectura()
        {
            LicenseManager manager = Manager(LicenseState.Unknown, null);
            int avisos = 0;
            manager.StatusChanged += delegate { avisos++; };

            _servidor.Respuesta = "{\"valid\": false}";
            manager.CheckNow();
            // Unknown to Cancelled keeps read-only mode, so no event fires.
            Assert.Equal(0, avisos);

            _servidor.Respuesta = "{\"valid\": true, \"status\": \"active\"}";
            manager.CheckNow();
            manager.CheckNow();
            // Cancelled to Active turns writing on (1 event); a repeated Active reply changes
            // nothing.
            Assert.Equal(1, avisos);

            _servidor.Respuesta = "{\"valid\": true, \"status\": \"suspended\"}";
            manager.CheckNow();
            // Active to Suspended turns read-only again, giving the second event.
            Assert.Equal(2, avisos);
        }

        [Fact]
        public void SinClave_NuncaEsSoloLecturaNiConsultaAlServidor()
        {
            LicenseManager manager = Manager(LicenseState.Cancelled, null, clave: "");
            Assert.False(manager.Enabled);
            // An empty key turns licensing off: the Cancelled state in the file is ignored,
            // Current reports Active, and CheckNow sends nothing.
            Assert.Equal(LicenseState.Active, manager.Current.State);
            manager.CheckNow();
            Assert.False(manager.IsReadOnly());
            Assert.Equal(0, _servidor.Peticiones);
        }
    }
}
