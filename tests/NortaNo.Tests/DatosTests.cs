/*
 * Tests for password hashing and the in-memory repositories, each building fresh repositories.
 * They pin down that the hash for known input is fixed, that ids come from the repository and are
 * never reused, that stock can't go below zero, that sales are confirmed all or nothing, and that
 * date ranges and name lookups behave as traced below.
 */
using System;
using System.Linq;
using NortaNo.Core;
using NortaNo.Core.Models;
using NortaNo.Data.InMemory;
using Xunit;

namespace NortaNo.Tests
{
    public class DatosTests
    {
        [Fact]
        public void PasswordHasher_HasheaSalMasClaveYVerifica()
        {
            string salt = PasswordHasher.GenerarSalt();
            // A salt must be 24 characters, and two calls must differ, so salts are not fixed.
            Assert.Equal(24, salt.Length);
            Assert.NotEqual(salt, PasswordHasher.GenerarSalt());
            // PBKDF2-HMAC-SHA256 of "clave" with salt "salsalsal", 100,000 iterations, in Base64.
            string hash = PasswordHasher.Hash("clave", "salsalsal");
            // The expected value is fixed, so any change to the algorithm, iteration count or
            // encoding breaks this test, and hashes saved before such a change would no longer
            // verify.
            Assert.Equal("TpYXi6E1+9Hq5DADU38oUy++4qbnDQKRxZ++YhzGVnk=", hash);
            Assert.True(PasswordHasher.Verificar("clave", "salsalsal", hash));
            // Verification is case-sensitive on the password: "Clave" fails against the hash of
            // "clave".
            Assert.False(PasswordHasher.Verificar("Clave", "salsalsal", hash));
        }

        [Fact]
        public void Clientes_ListaPorNombreYGuardaCambiosSinReusarIds()
        {
            var repo = new InMemoryClienteRepository();
            // Crear ignores the Id the caller passes and assigns its own, so Berta gets 1 although
            // 50 was given.
            var berta = repo.Crear(new Cliente { Nombre = "Berta", Id = 50 });
            var ana = repo.Crear(new Cliente { Nombre = "Ana" });
            Assert.Equal(new[] { 1, 2 }, new[] { berta.Id, ana.Id });
            // ObtenerTodos sorts by name, not by id: Ana (id 2) comes before Berta (id 1).
            Assert.Equal(new[] { "Ana", "Berta" }, repo.ObtenerTodos().Select(c => c.Nombre));

            DateTime creado = berta.CreatedAt;
            // CreatedAt is MinValue on purpose; the check below proves Actualizar keeps the stored
            // creation time.
            repo.Actualizar(new Cliente { Id = 1, Nombre = "Berta Ruiz", Telefono = "555", Email = "b@x.com", CreatedAt = DateTime.MinValue });
            Cliente guardado = repo.ObtenerPorId(1);
            Assert.Equal("Berta Ruiz", guardado.Nombre);
            Assert.Equal("555", guardado.Telefono);
            Assert.Equal(creado, guardado.CreatedAt);
            Assert.Throws<InvalidOperationException>(() => repo.Actualizar(new Cliente { Id = 9 }));

            repo.Eliminar(2);
            // Deleting an unknown id is ignored quietly, while updating one throws.
            repo.Eliminar(9);
            Assert.Null(repo.ObtenerPorId(2));
            // With id 2 deleted the next id is 3, not 2: the counter only moves forward.
            Assert.Equal(3, repo.Crear(new Cliente { Nombre = "Carla" }).Id);
        }

        [Fact]
        public void Productos_GuardanCambiosYDescontarStockRechazaDesconocidoOInsuficiente()
        {
            var repo = new InMemoryProductoRepository();
            repo.Crear(new Producto { Nombre = "Té", Stock = 1 });
            var cafe = repo.Crear(new Producto { Nombre = "Café", Precio = 2m, Stock = 3 });
            Assert.Equal(new[] { "Café", "Té" }, repo.ObtenerTodos().Select(p => p.Nombre));

            // Actualizar overwrites Stock and Precio as well, so it can also restock.
            repo.Actualizar(new Producto { Id = cafe.Id, Sku = "C1", Nombre = "Café molido", Precio = 2.5m, Stock = 5 });
            Assert.Equal(5, repo.ObtenerPorId(cafe.Id).Stock);
            Assert.Equal(2.5m, repo.ObtenerPorId(cafe.Id).Precio);
            Assert.Throws<InvalidOperationException>(() => repo.Actualizar(new Producto { Id = 9 }));

            // DescontarStock throws for an unknown id and when the quantity exceeds stock: 6 from
            // 5 fails, while 5 from 5 leaves exactly 0.
            Assert.Throws<InvalidOperationException>(() => repo.DescontarStock(9, 1));
            Assert.Throws<InvalidOperationException>(() => repo.DescontarStock(cafe.Id, 6));
            repo.DescontarStock(cafe.Id, 5);
            Assert.Equal(0, repo.ObtenerPorId(cafe.Id).Stock);

            repo.Eliminar(cafe.Id);
            Assert.Null(repo.ObtenerPorId(cafe.Id));
        }

        [Fact]
        public void Ventas_ConfirmarDescuentaStockAsignaIdsYSumaElTotal()
        {
            var productos = new InMemoryProductoRepository();
            var cafe = productos.Crear(new Producto { Nombre = "Café", Stock = 10 });
            var te = productos.Crear(new Producto { Nombre = "Té", Stock = 1 });
            var ventas = new InMemoryVentaRepository(productos);

            Assert.Throws<InvalidOperationException>(() => ventas.Confirmar(new Venta()));

            var venta = new Venta();
            venta.Lineas.Add(new VentaLinea { ProductoId = cafe.Id, Cantidad = 3, PrecioUnitario = 2.5m });
            venta.Lineas.Add(new VentaLinea { ProductoId = te.Id, Cantidad = 1, PrecioUnitario = 4m });
            DateTime antes = DateTime.Now;
            // Confirmar fills in the Venta it is given: the sale id, the date, line ids and each
            // line's VentaId.
            ventas.Confirmar(venta);

            Assert.Equal(1, venta.Id);
            Assert.True(venta.Fecha >= antes);
            Assert.Equal(new[] { 1, 2 }, venta.Lineas.Select(l => l.Id));
            Assert.All(venta.Lineas, l => Assert.Equal(1, l.VentaId));
            // Worked totals: 3 × 2.5 = 7.5 plus 1 × 4 = 4 gives 11.5; stock drops from 10 to 7 and
            // from 1 to 0.
            Assert.Equal(7.5m, venta.Lineas[0].Subtotal);
            Assert.Equal(11.5m, venta.Total);
            Assert.Equal(7, productos.ObtenerPorId(cafe.Id).Stock);
            Assert.Equal(0, productos.ObtenerPorId(te.Id).Stock);

            var sinStock = new Venta();
            sinStock.Lineas.Add(new VentaLinea { ProductoId = cafe.Id, Cantidad = 2 });
            sinStock.Lineas.Add(new VentaLinea { ProductoId = te.Id, Cantidad = 1 });
            // The coffee line alone would fit (7 left, 2 asked) but tea is at 0, so the whole sale
            // fails: no id, coffee still at 7, still one stored sale.
            Assert.Throws<InvalidOperationException>(() => ventas.Confirmar(sinStock));
            Assert.Equal(0, sinStock.Id);
            Assert.Equal(7, productos.ObtenerPorId(cafe.Id).Stock);
            Assert.Single(ventas.ObtenerPorRangoDeFecha(DateTime.MinValue, DateTime.MaxValue));
        }

        [Fact]
        public void Ventas_PorRangoIncluyeAmbosExtremosConLaMasRecientePrimero()
        {
            var productos = new InMemoryProductoRepository();
            var cafe = productos.Crear(new Producto { Nombre = "Café", Stock = 10 });
            var ventas = new InMemoryVentaRepository(productos);
            var dia = new DateTime(2026, 3, 10);
            foreach (int d in new[] { -1, 0, 1, 2, 3 })
            {
                var venta = new Venta();
                venta.Lineas.Add(new VentaLinea { ProductoId = cafe.Id, Cantidad = 1 });
                // The returned sale's Fecha is overwritten to place the five sales from one day
                // before dia to three days after; the range query sees these dates, so it holds
                // the same objects.
                ventas.Confirmar(venta).Fecha = dia.AddDays(d);
            }
            // The range dia to dia+3 leaves out only id 1 (dia-1); both ends count, and results
            // come newest first.
            Assert.Equal(new[] { 5, 4, 3, 2 },
                ventas.ObtenerPorRangoDeFecha(dia, dia.AddDays(3)).Select(v => v.Id));
        }

        [Fact]
        public void Usuarios_SeEncuentranSinImportarMayusculas()
        {
            var repo = new InMemoryUsuarioRepository();
            Assert.False(repo.HayUsuarios());
            Assert.Equal(1, repo.Crear(new Usuario { NombreUsuario = "Admin" }).Id);
            Assert.True(repo.HayUsuarios());
            // Lookups ignore case but nothing else: "admin2" does not match.
            Assert.Equal("Admin", repo.ObtenerPorNombreUsuario("aDMIN").NombreUsuario);
            Assert.True(repo.ExisteNombreUsuario("ADMIN"));
            Assert.False(repo.ExisteNombreUsuario("admin2"));
        }
    }
}
