/*
 * Loads dependency assemblies from this assembly's manifest resources when the runtime cannot find
 * them. The static constructor creates the cache and its lock and hooks the current AppDomain's
 * AssemblyResolve event, so the hook is in place once any static member has been touched, and
 * calling the empty Initialize is enough to trigger it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

internal static class EmbeddedAssemblyResolver
{
    private static readonly object mutexLock;
    private static readonly IDictionary<string, Assembly> loadedAssemblies;
    private static readonly Assembly ourOwnAssembly;

    static EmbeddedAssemblyResolver()
    {
        mutexLock = new object();
        loadedAssemblies = new Dictionary<string, Assembly>();

        ourOwnAssembly = Assembly.GetExecutingAssembly();
        AppDomain.CurrentDomain.AssemblyResolve += CodeGeneratorsAssemblyResolver;
    }

    internal static void Initialize()
    {
    }

    private static bool AreMyself(string assemblyName)
    {
        AssemblyName assemblyNameOfRequestedAssembly = new AssemblyName(assemblyName);
        AssemblyName ourAssemblyName = ourOwnAssembly.GetName();
        // Compares full names, so the version, culture and public key token must also match this
        // assembly's own.
        return assemblyNameOfRequestedAssembly.FullName == ourAssemblyName.FullName;
    }

    // The dependencies are embedded as resources in this assembly. This assembly doesn't reference
    // the assemblies which its embedded resources represent so they won't be loaded automatically -
    // they are loaded from here on demand once our code is actually invoked.
    private static Assembly CodeGeneratorsAssemblyResolver(object sender, ResolveEventArgs args)
    {
        if (AreMyself(args.Name))
        {
            return ourOwnAssembly;
        }

        Assembly loadedAssembly = null;

        // Only the simple name is kept, so a request for Foo.Bar with any version maps to the
        // resource Assemblies.Foo.Bar.dll.
        string assemblyName = new AssemblyName(args.Name).Name + ".dll";
        string resourceName = String.Format("Assemblies.{0}", assemblyName);

        // The lock keeps concurrent resolve requests from loading the same resource twice or
        // adding a duplicate key to the cache.
        lock (mutexLock)
        {
            if (!loadedAssemblies.TryGetValue(resourceName, out loadedAssembly))
            {
                using (Stream manifestResourceStream = ourOwnAssembly.GetManifestResourceStream(resourceName))
                {
                    // With no matching resource, loadedAssembly stays null, which tells the
                    // runtime that this handler cannot resolve the name.
                    if (manifestResourceStream != null)
                    {
                        byte[] assemblyRawBytes = new byte[manifestResourceStream.Length];
                        manifestResourceStream.Read(assemblyRawBytes, 0, assemblyRawBytes.Length);

                        // Loaded from a byte array, so the resulting assembly has no file
                        // location.
                        loadedAssembly = Assembly.Load(assemblyRawBytes);

                        if (loadedAssembly != null)
                        {
                            loadedAssemblies.Add(resourceName, loadedAssembly);
                        }
                    }
                }
            }
        }

        return loadedAssembly;
    }
}
