/*
 * Plain data record for a customer: identity, contact details and the time the record was created.
 */
namespace NortaNo.Core.Models
{
    public class Cliente
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
        public string Documento { get; set; }
        public string Telefono { get; set; }
        public string Email { get; set; }
        public string Direccion { get; set; }
        public System.DateTime CreatedAt { get; set; }
    }
}
