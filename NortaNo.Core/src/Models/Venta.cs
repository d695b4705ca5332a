/*
 * Represents a sale with an optional customer, a date and its lines. Total re-sums the line
 * subtotals on every read and is 0 when there are no lines.
 */
using System.Linq;
using System.Collections.Generic;

namespace NortaNo.Core.Models
{
    public class Venta
    {
        public int Id { get; set; }
        public int? ClienteId { get; set; }
        public System.DateTime Fecha { get; set; }
        public IList<VentaLinea> Lineas { get; set; }

        public Venta()
        {
            Lineas = new List<VentaLinea>();
        }

        public decimal Total
        {
            get { return Lineas.Sum(l => l.Subtotal); }
        }
    }
}
