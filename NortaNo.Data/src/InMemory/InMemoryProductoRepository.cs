/*
 * Keeps products in an in-memory list, with ids taken from a counter that only grows.
 * DescontarStock checks availability and subtracts in one call. The sale repository relies on it
 * throwing before anything changes when stock is short. Actualizar copies fields onto the stored
 * product, and this is how stock is put back after a failed sale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaNo.Core.Models;

namespace NortaNo.Data.InMemory
{
    public class InMemoryProductoRepository : IProductoRepository
    {
        private readonly List<Producto> _productos = new List<Producto>();
        private int _nextId = 1;

        public IList<Producto> ObtenerTodos()
        {
            return _productos.OrderBy(p => p.Nombre).ToList();
        }

        public Producto ObtenerPorId(int id)
        {
            return _productos.FirstOrDefault(p => p.Id == id);
        }

        public Producto Crear(Producto producto)
        {
            // Unlike clients, no creation time is set; any Id the caller set is replaced.
            producto.Id = _nextId++;
            _productos.Add(producto);
            return producto;
        }

        public void Actualizar(Producto producto)
        {
            var existente = ObtenerPorId(producto.Id);
            if (existente == null) throw new InvalidOperationException("Producto no encontrado: " + producto.Id);
            existente.Sku = producto.Sku;
            existente.Nombre = producto.Nombre;
            existente.Precio = producto.Precio;
            // Stock is set to the given value as is, which is what lets a caller restore stock
            // through this method.
            existente.Stock = producto.Stock;
        }

        public void Eliminar(int id)
        {
            _productos.RemoveAll(p => p.Id == id);
        }

        public void DescontarStock(int productoId, int cantidad)
        {
            // A missing id throws here instead of returning null as ObtenerPorId does.
            var p = ObtenerPorId(productoId);
            if (p == null) throw new InvalidOperationException("Producto no encontrado: " + productoId);
            // Both checks come before the subtraction, so a failing call leaves stock unchanged;
            // with Stock 3, a cantidad of 5 throws and Stock stays 3, while a cantidad of 3 leaves
            // 0.
            if (p.Stock < cantidad) throw new InvalidOperationException("Stock insuficiente para " + p.Nombre);
            p.Stock -= cantidad;
        }
    }
}
