/*
 * Exposes one process-wide instance, created at type initialization, that holds a Usuario.
 */
namespace SYVODEX.Residente.Entities
{
    public sealed class UsuarioActivo
    {
        private static readonly UsuarioActivo _instance = new UsuarioActivo();

        /// <summary>
        /// Starts as an empty Usuario, so it is non-null until reassigned.
        /// </summary>
        public Usuario usuario { get; set; } = new Usuario();

        public static UsuarioActivo Instance
        {
            get
            {
                return _instance;
            }
        }
    }
}
