/*
 * Plain data record for a product: code, name, unit price and units in stock.
 */
namespace NortaNo.Core.Models
{
    public class Producto
    {
        public int Id { get; set; }
        public string Sku { get; set; }
        public string Nombre { get; set; }
        public decimal Precio { get; set; }
        public int Stock { get; set; }
    }
}
