/*
 * Declares user storage: lookup and existence check by user name, creation, and whether any user
 * exists yet.
 */
using NortaNo.Core.Models;

namespace NortaNo.Data
{
    public interface IUsuarioRepository
    {
        Usuario ObtenerPorNombreUsuario(string nombreUsuario);
        bool ExisteNombreUsuario(string nombreUsuario);
        Usuario Crear(Usuario usuario);
        bool HayUsuarios();
    }
}
