/*
 * Declares product storage: listing, lookup by id, create, update, delete, and taking a sold
 * quantity off a product's stock.
 */
using System.Collections.Generic;
using NortaNo.Core.Models;

namespace NortaNo.Data
{
    public interface IProductoRepository
    {
        IList<Producto> ObtenerTodos();
        Producto ObtenerPorId(int id);
        Producto Crear(Producto producto);
        void Actualizar(Producto producto);
        void Eliminar(int id);
        void DescontarStock(int productoId, int cantidad);
    }
}
