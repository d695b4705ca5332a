namespace NortaNo.Core.Models
{
    public class VentaLinea
    {
        public int Id { get; set; }
        public int VentaId { get; set; }
        public int ProductoId { get; set; }
        public int Cantidad { get; set; }
        public decimal PrecioUnitario { get; set; }

        /// <summary>
        /// Recomputed on each read from Cantidad and PrecioUnitario, as Venta.Total is from the lines.
        /// </summary>
        public decimal Subtotal
        {
            get { return Cantidad * PrecioUnitario; }
        }
    }
}
