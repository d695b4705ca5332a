/*
 * Confirms sales by taking each line's quantity off product stock through the product repository,
 * then stamping ids and the current time and storing the sale. If any line fails, the stock of the
 * lines already taken out is restored and the exception goes on to the caller. Sales and their
 * lines draw ids from two separate counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaNo.Core.Models;

namespace NortaNo.Data.InMemory
{
    public class InMemoryVentaRepository : IVentaRepository
    {
        private readonly IProductoRepository _productos;
        private readonly List<Venta> _ventas = new List<Venta>();
        private int _nextId = 1;
        private int _nextLineaId = 1;

        public InMemoryVentaRepository(IProductoRepository productos)
        {
            _productos = productos;
        }

        public Venta Confirmar(Venta venta)
        {
            // An empty sale is refused before any stock is touched.
            if (venta.Lineas.Count == 0) throw new InvalidOperationException("Una venta necesita al menos una línea");

            // Stock is taken out before the sale gets an Id or is stored, so a sale refused for
            // stock gets no Id and is not kept, and the lines already taken out are put back.
            int descontadas = 0;
            try
            {
                foreach (var linea in venta.Lineas)
                {
                    _productos.DescontarStock(linea.ProductoId, linea.Cantidad);
                    // Counts the lines taken out so that the rollback restores exactly those
                    // lines.
                    descontadas++;
                }
            }
            catch
            {
                // With lines of 2, 1 and 5 units where the third fails, descontadas is 2, so only
                // the first two lines get their quantities added back.
                foreach (var linea in venta.Lineas.Take(descontadas))
                {
                    var producto = _productos.ObtenerPorId(linea.ProductoId);
                    producto.Stock += linea.Cantidad;
                    _productos.Actualizar(producto);
                }
                // Rethrowing keeps the original exception, such as insufficient stock, for the
                // caller.
                throw;
            }

            venta.Id = _nextId++;
            // Fecha is the local time of confirmation and overwrites any date the caller set;
            // ObtenerPorRangoDeFecha filters on it.
            venta.Fecha = DateTime.Now;
            foreach (var linea in venta.Lineas)
            {
                linea.Id = _nextLineaId++;
                // Each line gets its own id from _nextLineaId and is linked back to its sale.
                linea.VentaId = venta.Id;
            }
            _ventas.Add(venta);
            return venta;
        }

        public IList<Venta> ObtenerPorRangoDeFecha(DateTime desde, DateTime hasta)
        {
            // Both bounds are inclusive and compared with the full date and time, so a hasta at
            // midnight leaves out later sales of that day; the newest sales come first.
            return _ventas
                .Where(v => v.Fecha >= desde && v.Fecha <= hasta)
                .OrderByDescending(v => v.Fecha)
                .ToList();
        }
    }
}
