using System;
using System.Configuration;
using System.Configuration.Internal;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SYVODEX.Residente.Tests
{
    /// <summary>
    /// Under Mono, RefreshSection does nothing, and the first SOAP proxy starts System.Web's
    /// HttpRuntime, which swaps the config system for its web one (in the test domain, with no entry
    /// assembly, that reads System.Web.dll.config). The tests check settings that the code saves and
    /// reads back in one run, as .NET Framework does: this starts HttpRuntime first, then puts in a
    /// config system that reads the test's config file again after each RefreshSection.
    /// </summary>
    class ConfiguracionMono : IInternalConfigSystem
    {
        private Configuration configuracion;

        static ConfiguracionMono()
        {
            RuntimeHelpers.RunClassConstructor(Type.GetType("System.Web.HttpRuntime, System.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a").TypeHandle);
            FieldInfo campo = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            if (campo != null)
                campo.SetValue(null, new ConfiguracionMono());
        }

        public static void Asegurar()
        {
        }

        public object GetSection(string configKey)
        {
            if (configuracion == null)
                configuracion = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            ConfigurationSection seccion = configuracion.GetSection(configKey);
            return seccion == null ? null : typeof(ConfigurationSection).GetMethod("GetRuntimeObject", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(seccion, null);
        }

        public void RefreshConfig(string sectionName)
        {
            configuracion = null;
        }

        public bool SupportsUserConfig
        {
            get
            {
                return false;
            }
        }
    }
}
