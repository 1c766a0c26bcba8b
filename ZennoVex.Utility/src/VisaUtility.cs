namespace ZennoVex.Utility
{
    using System;
    using System.IO;
    using System.Reflection;
    /// <summary>
    /// Provides utility functions that simplify dynamically loading portions of the NI-VISA.NET
    /// Assembly.
    /// </summary>
    /// <remarks>
    /// This class supports all compilation modes of the .NET Framework, and is thread safe.
    /// </remarks>
    public static class VisaUtility
    {
        /// <summary>
        /// The fully qualified name of the IVI-VISA.NET.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This constant is useful in dynamically invoking the <see cref="Assembly.Load(string)">
        /// Assembly.Load</see> method, which requires passing the fully qualified name of the
        /// assembly to load.
        /// </para>
        /// </remarks>
        /// <seealso cref="Assembly.Load(string)" />
        public const string VisaNetAssemblyName = "Ivi.Visa, Version=5.7.0.0, Culture=neutral, PublicKeyToken=a128c98f1d7717c1";

        /// <summary>
        /// The namespace of the IVI-VISA.NET Visa Type Wrapper component that is compatible with
        /// the most recent version of the NI-488.2 .NET Assemblies.
        /// </summary>
        public const string VisaNetNamespace = "Ivi.Visa";

        /// <summary>
        /// The <see cref="IMessageBasedFormattedIO">IMessageBasedFormattedIO</see> type.
        /// <para>
        /// This constant is useful in dynamically invoking the <see cref="Type.GetType(string)">
        /// Type.GetType</see> method, which requires passing the assembly-qualified class name of
        /// the class to load.
        /// </para>
        /// </summary>
        public const string IMessageBasedFormattedIOAssemblyQualifiedName = VisaNetNamespace + ".IMessageBasedFormattedIO, " + VisaNetAssemblyName;

        /// <summary>
        /// Loads the assembly object for the most recent version of the IVI-VISA.NET Visa Type
        /// Wrapper component that this version of the NI-488.2 .NET Assemblies supports.
        /// </summary>
        /// <returns>
        /// An <see cref="Assembly">Assembly</see> object that functions as the assembly object for
        /// the installed version of the IVI-VISA.NET Visa Type Wrapper component.
        /// </returns>
        /// <exception cref="FileNotFoundException">
        /// A currently supported version of the IVI-VISA.NET Visa Type Wrapper component is not
        /// installed.
        /// </exception>
        public static Assembly LoadVisaAssembly()
        {
            // Assembly.Load throws FileNotFoundException itself when the assembly cannot be found,
            // so the null check below is only a fallback.
            var result = Assembly.Load(VisaNetAssemblyName);

            if (result == null)
                throw new FileNotFoundException("The IVI-VISA.NET Visa Type Wrapper component is not installed.", VisaPaths.IviVisaDllFileName);

            return result;
        }

        /// <summary>
        /// Gets the <see cref="Type"/> object for a type in the IVI-VISA.NET assembly.
        /// </summary>
        /// <param name="typeName">
        /// The fully qualified name of the type.
        /// </param>
        /// <returns>
        /// The <see cref="Type"/> object for the type named by <paramref name="typeName"/>.
        /// </returns>
        /// <exception cref="FileNotFoundException">
        /// A currently supported version of the IVI-VISA.NET Assembly is not installed.
        /// </exception>
        public static Type GetType(string typeName)
        {
            // Passing true makes GetType throw TypeLoadException for an unknown name instead of
            // returning null.
            return LoadVisaAssembly().GetType(typeName, true);
        }

        /// <summary>
        /// Gets the <see cref="Type"/> object for the <see
        /// cref="IMessageBasedFormattedIO">IMessageBasedFormattedIO</see> type.
        /// </summary>
        /// <returns>
        /// The <see cref="Type"/> object for the <see cref="IMessageBasedFormattedIO">
        /// IMessageBasedFormattedIO</see> type.
        /// </returns>
        /// <exception cref="FileNotFoundException">
        /// A currently supported version of an IVI-VISA.NET Shared Components Standard 2.0
        /// instrument driver with the IVI-VISA.NET VISA Type Wrapper component is not installed.
        /// </exception>
        public static Type GetIMessageBasedFormattedIO()
        {
            // The name must be namespace-qualified, because it is looked up inside the loaded
            // assembly.
            return GetType(@"Ivi.Visa.IMessageBasedFormattedIO");
        }
    }
}
