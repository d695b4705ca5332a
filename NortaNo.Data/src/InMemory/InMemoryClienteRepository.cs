/*
 * Keeps clients in an in-memory list and assigns ids from a counter that only grows, so an id
 * freed by Eliminar is not handed out again. Actualizar copies fields onto the stored instance
 * rather than replacing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaNo.Core.Models;

namespace NortaNo.Data.InMemory
{
    public class InMemoryClienteRepository : IClienteRepository
    {
        private readonly List<Cliente> _clientes = new List<Cliente>();
        /// <summary>
        /// The next id to hand out, starting at 1.
        /// </summary>
        private int _nextId = 1;

        public IList<Cliente> ObtenerTodos()
        {
            // Returns a new list sorted by Nombre, so callers can change the list without touching
            // the store, though the Cliente objects in it are shared.
            return _clientes.OrderBy(c => c.Nombre).ToList();
        }

        public Cliente ObtenerPorId(int id)
        {
            // Returns null when no client has the id.
            return _clientes.FirstOrDefault(c => c.Id == id);
        }

        public Cliente Crear(Cliente cliente)
        {
            // Overwrites any Id the caller set; the passed object itself is stored and returned,
            // so later changes the caller makes to it show in the store.
            cliente.Id = _nextId++;
            cliente.CreatedAt = DateTime.Now;
            _clientes.Add(cliente);
            return cliente;
        }

        public void Actualizar(Cliente cliente)
        {
            var existente = ObtenerPorId(cliente.Id);
            // Only the five fields below are copied, so the stored Id and CreatedAt stay as they
            // were.
            if (existente == null) throw new InvalidOperationException("Cliente no encontrado: " + cliente.Id);
            existente.Nombre = cliente.Nombre;
            existente.Documento = cliente.Documento;
            existente.Telefono = cliente.Telefono;
            existente.Email = cliente.Email;
            existente.Direccion = cliente.Direccion;
        }

        public void Eliminar(int id)
        {
            // Removing an id that is not present does nothing and raises no error.
            _clientes.RemoveAll(c => c.Id == id);
        }
    }
}
