/*
 * Declares the storage operations for clients: list all of them, look one up by id, create, update
 * and delete.
 */
using System.Collections.Generic;
using NortaNo.Core.Models;

namespace NortaNo.Data
{
    public interface IClienteRepository
    {
        IList<Cliente> ObtenerTodos();
        Cliente ObtenerPorId(int id);
        Cliente Crear(Cliente cliente);
        void Actualizar(Cliente cliente);
        void Eliminar(int id);
    }
}
