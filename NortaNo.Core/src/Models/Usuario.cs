/*
 * Plain data record for a login account; it keeps a salt and a password hash, not the password.
 */
namespace NortaNo.Core.Models
{
    public class Usuario
    {
        public int Id { get; set; }
        public string NombreUsuario { get; set; }
        public string NombreCompleto { get; set; }
        public string ClaveSalt { get; set; }
        public string ClaveHash { get; set; }
        public System.DateTime CreatedAt { get; set; }
    }
}
