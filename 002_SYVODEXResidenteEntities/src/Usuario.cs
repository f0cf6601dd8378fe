/*
 * Holds a user name, access key and session id as settable properties.
 */
namespace SYVODEX.Residente.Entities
{
    public class Usuario
    {
        public string NombreUsuario { get; set; }

        public string ClaveAcceso { get; set; }

        public string idSession { get; set; }
    }
}
