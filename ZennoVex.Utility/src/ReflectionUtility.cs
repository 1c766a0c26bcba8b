/*
 * Loads an assembly file inside a temporary AppDomain, passes it to a caller-supplied delegate,
 * and unloads that domain afterwards. The public overloads check their arguments and create the
 * domain with this assembly's folder as its base directory. They then create a Worker there
 * through CreateInstanceFromAndUnwrap, so calls on the returned proxy run inside the temporary
 * domain. Worker loads the target either for execution or reflection-only and invokes the handler.
 * An AssemblyResolve hook on the current domain answers requests for this utility assembly by
 * loading it from its cached path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Policy;
using System.Reflection;



namespace ZennoVex.Utility
{
	public static class ReflectionUtility
	{
		/// <summary>
		/// Caches this assembly's on-disk path once; both the temporary domain setup and
		/// AssemblyResolver read it.
		/// </summary>
		static ReflectionUtility ()
		{
			sm_thisAssemblyFilePath = typeof (ReflectionUtility).Assembly.Location;
		}

		/// <summary>
		/// Defaults to reflection-only loading, so the target's code cannot run.
		/// </summary>
		public static object ProcessAssembly (string asmFilePath, ReflectionUtilityHandler handler, object args)
		{
			return ProcessAssembly (asmFilePath, handler, args, false);
		}

		[SuppressMessage ("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Reflection.Assembly.LoadFrom")]
		public static object ProcessAssembly (string asmFilePath, ReflectionUtilityHandler handler, object args, bool loadForExecution)
		{
			// argument validation
			if (asmFilePath == null) throw new ArgumentNullException ("asmFilePath");
			if (handler == null) throw new ArgumentNullException ("handler");
			// Checking for the file before creating a domain avoids the cost of building and
			// unloading a domain for a bad path.
			if (!File.Exists (asmFilePath))
				throw new FileNotFoundException ("No file with the specified name exists.", Path.GetFileName (asmFilePath));

			// launch a new, temporary app domain so we can unload the assembly afterwards
			AppDomain domain = AppDomain.CreateDomain ("TempDomainForReflectionUtility", null, Path.GetDirectoryName (sm_thisAssemblyFilePath), string.Empty, false);

			try
			{
				// create an instance of our proxy class in the new app domain and do the work there
				AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver;
				Type wrapperType = typeof (Worker);
				// The handler, args and the result cross the domain boundary, so they must be
				// serializable or MarshalByRefObject; if the cast fails, the null-conditional call
				// returns null.
				Worker wrapper = domain.CreateInstanceFromAndUnwrap (wrapperType.Assembly.Location, wrapperType.FullName) as Worker;

				// forward arguments, call delegate and return result
				return wrapper?.Process (asmFilePath, handler, args, loadForExecution);
			}
			finally
			{
				// Runs even when proxy creation or Process throws, so the temporary domain is
				// never left loaded; the return value is computed before this point.
				AppDomain.Unload (domain);
			}
		}

		/// <summary>
		/// Compares only the simple name, ignoring version and public key; returning null lets
		/// resolution fail normally for any other assembly.
		/// </summary>
		private static Assembly AssemblyResolver (object sender, ResolveEventArgs args)
		{
			AssemblyName asmName = new AssemblyName (args.Name);
			if (asmName.Name == Path.GetFileNameWithoutExtension (sm_thisAssemblyFilePath))
				return Assembly.LoadFrom (sm_thisAssemblyFilePath);
			else
				return null;
		}

		private static string sm_thisAssemblyFilePath;

		// class to forward arguments, call delegate and return result
		private class Worker : MarshalByRefObject
		{
			[SuppressMessage ("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Reflection.Assembly.LoadFrom")]
			[SuppressMessage ("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
			[SuppressMessage ("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
			internal object Process (string asmFilePath, ReflectionUtilityHandler handler, object args, bool loadForExecution)
			{
				try
				{
					Assembly asm;
					if (loadForExecution)
						asm = Assembly.LoadFrom (asmFilePath);
					else
						asm = Assembly.ReflectionOnlyLoadFrom (asmFilePath);

					return handler (asmFilePath, asm, args);
				}
				catch
				{
					return null;
				}
			}
		}
	}
}
