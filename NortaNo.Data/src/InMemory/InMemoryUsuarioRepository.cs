/*
 * Keeps users in an in-memory list and matches user names ignoring case, so "Ana" and "ANA" count
 * as the same name. Crear assigns a growing id and the creation time but does not check for
 * duplicate names; ExisteNombreUsuario answers that separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NortaNo.Core.Models;

namespace NortaNo.Data.InMemory
{
    public class InMemoryUsuarioRepository : IUsuarioRepository
    {
        private readonly List<Usuario> _usuarios = new List<Usuario>();
        private int _nextId = 1;

        public Usuario ObtenerPorNombreUsuario(string nombreUsuario)
        {
            // This is an ordinal, case-insensitive comparison; if names repeat, the first match in
            // insertion order wins.
            return _usuarios.FirstOrDefault(u =>
                string.Equals(u.NombreUsuario, nombreUsuario, StringComparison.OrdinalIgnoreCase));
        }

        public bool ExisteNombreUsuario(string nombreUsuario)
        {
            return ObtenerPorNombreUsuario(nombreUsuario) != null;
        }

        public Usuario Crear(Usuario usuario)
        {
            usuario.Id = _nextId++;
            usuario.CreatedAt = DateTime.Now;
            _usuarios.Add(usuario);
            return usuario;
        }

        public bool HayUsuarios()
        {
            // True once any user has been created, since nothing here removes users.
            return _usuarios.Count > 0;
        }
    }
}
