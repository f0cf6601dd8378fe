/*
 * Validates credentials against the core service and stores the returned user in the shared
 * UsuarioActivo, even when validation then fails.
 */
using System;
using System.Windows;
using SYVODEX.Residente.Core;
using SYVODEX.Residente.Entities;

namespace SYVODEX.Residente.Win.Tools
{
    public class UsuarioUtil
    {
        public static Boolean ValidarUsuario(string usuario, string clave)
        {
            try
            {
                if (usuario.Length == 0) return false;
                if (clave.Length == 0) return false;
                UsuarioActivo ua = UsuarioActivo.Instance;
                ua.usuario = Core.Usuario.ValidarUsuario(usuario, clave);
                if (ua.usuario == null) return false;
                // A session id of "F" counts as a rejection. Errors, including null arguments, are
                // logged and also give false.
                if (ua.usuario.idSession == "F") return false;
                return true;
            }
            catch (Exception ex)
            {
                SYVODEX.Residente.Core.Log log = SYVODEX.Residente.Core.Log.Instance;
                log.EscribirLog(ex);
                return false;
            }
        }
    }
}
