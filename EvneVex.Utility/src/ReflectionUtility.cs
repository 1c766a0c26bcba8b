using System;
using System.IO;
using System.Reflection;

namespace EvneVex.Utility
{
    /// <summary>
    /// Basic Reflection class.
    /// </summary>
    public static class ReflectionUtility
    {
        /// <summary>
        /// The location is cached once, so the resolver and the new domain both use this assembly's
        /// own folder.
        /// </summary>
        static ReflectionUtility()
        {
            AssemblyLocation = typeof(ReflectionUtility).Assembly.Location;
        }

        private static string AssemblyLocation { get; set; }

        /// <summary>
        /// Processes an assembly (DLL or EXE) and passes the assembly reflection data to an external handler function.
        /// </summary>
        /// <param name="asmFilePath">Assembly file to process.</param>
        /// <param name="handler">Delegate that will receive the loaded Assembly.</param>
        /// <param name="args">Arguments passed along to the handler.</param>
        /// <returns>The results from the handler.</returns>
        /// <remarks>This uses two application domains as a way to unload the newly loaded assembly.</remarks>
        public static object ProcessAssembly(string asmFilePath, ReflectionUtilityHandler handler, object args)
        {
            return ProcessAssembly(asmFilePath, handler, args, false);
        }

        /// <summary>
        /// Processes an assembly (DLL or EXE) and passes the assembly reflection data to an external handler function.
        /// </summary>
        /// <param name="asmFilePath">Assembly file to process.</param>
        /// <param name="handler">Delegate that will receive the loaded Assembly.</param>
        /// <param name="args">Arguments passed along to the handler.</param>
        /// <param name="loadForExecution">false to load for reflection only, true to load for execution.</param>
        /// <returns>The results from the handler.</returns>
        /// <remarks>This uses two application domains as a way to unload the newly loaded assembly.</remarks>
        public static object ProcessAssembly(string asmFilePath, ReflectionUtilityHandler handler, object args, bool loadForExecution)
        {
            if (asmFilePath == null)
            {
                throw new ArgumentNullException("asmFilePath");
            }
            if (handler == null)
            {
                throw new ArgumentNullException(a.eb("ᓑᓊᓗᓍᓕᓎᓛ"));
            }
            if (!File.Exists(asmFilePath))
            {
                throw new FileNotFoundException(a.eb("ᒽᓑᓎᒉᓜᓙᓎᓌᓒᓏᓒᓎᓍᒉᓊᓜᓜᓎᓖᓋᓕᓢᒉᓏᓒᓕᓎᒉᓍᓘᓎᓜᒉᓗᓘᓝᒉᓎᓡᓒᓜᓝᒗ"), Path.GetFileName(asmFilePath));
            }
            // The new domain uses this assembly's folder as its base, so the loader type can be
            // found there.
            var domain = AppDomain.CreateDomain(a.eb("ᒻᓎᓏᓕᓎᓌᓝᓒᓘᓗᒾᓝᓒᓕᓒᓝᓢᒉᒭᓘᓖᓊᓒᓗ"), null, Path.GetDirectoryName(AssemblyLocation), String.Empty, false);
            try
            {
                // Resolve this assembly by name so the loader can be created in the new domain
                AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs e)
                {
                    var name = new AssemblyName(e.Name);
                    if (name.Name == Path.GetFileNameWithoutExtension(AssemblyLocation))
                    {
                        // This handler matches by simple name only; the version and public key
                        // token are ignored.
                        return Assembly.LoadFrom(AssemblyLocation);
                    }
                    return null;
                };

                Type type = typeof(AssemblyLoader);
                // The loader is created inside the new domain and reached through a proxy, so the
                // assembly it loads stays out of this domain.
                var loader = domain.CreateInstanceFromAndUnwrap(type.Assembly.Location, type.FullName) as AssemblyLoader;
                if (loader == null)
                {
                    return null;
                }
                return loader.Process(asmFilePath, handler, args, loadForExecution);
            }
            finally
            {
                // Unloading the domain in finally frees the inspected assembly even when the
                // handler throws.
                AppDomain.Unload(domain);
            }
        }

        private class AssemblyLoader : MarshalByRefObject
        {
            internal object Process(string asmFilePath, ReflectionUtilityHandler handler, object args, bool loadForExecution)
            {
                // Any failure in the load or in the handler is swallowed and comes back as null,
                // the same as a handler that returns null.
                try
                {
                    Assembly asm;
                    if (loadForExecution)
                    {
                        asm = Assembly.LoadFrom(asmFilePath);
                    }
                    else
                    {
                        // A reflection-only load lets types be inspected but not run, and it does
                        // not load dependencies.
                        asm = Assembly.ReflectionOnlyLoadFrom(asmFilePath);
                    }

                    return handler(asmFilePath, asm, args);
                }
                catch
                {
                }
                return null;
            }
        }
    }
}
