using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace EvneVex.Utility
{
    /// <summary>
    /// The KeyUtility class provides methods for getting tokens from keys.
    /// </summary>
    public static class KeyUtility
    {
        /// <summary>
        /// Creates a token from a key file.
        /// </summary>
        /// <param name="keyFilePath">The path of the key file.
        /// </param>
        /// <returns>A string containing the token or <b>null</b> if the key file
        /// cannot be found.</returns>
        public static string CreateTokenStringFromPublicKeyFile(string keyFilePath)
        {
            if (null == keyFilePath)
            {
                throw new ArgumentNullException("keyFilePath");
            }

            if (0 == keyFilePath.Length)
            {
                throw new ArgumentException(KeyUtilityErrors.EmptyStringPath, "keyFilePath");
            }

            byte[] token = CreateTokenFromPublicKeyFile(keyFilePath);
            if (null != token)
            {
                // Only an 8-byte token is formatted. A token of any other length gives null, the
                // same result as a missing file.
                if (8 == token.Length)
                {
                    // The token is written as uppercase hex with the invariant culture, so the
                    // text is the same on every machine.
                    return StringUtility.FormatByteArrayAsText(token).ToUpper(CultureInfo.InvariantCulture);
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a token from a key file.
        /// </summary>
        /// <param name="keyFilePath">The path of the key file.
        /// </param>
        /// <returns>A string containing the token or <b>null</b> if the key file
        /// cannot be found.</returns>
        public static string CreateTokenStringFromPrivateKeyFile(string keyFilePath)
        {
            if (null == keyFilePath)
            {
                throw new ArgumentNullException("keyFilePath");
            }

            if (0 == keyFilePath.Length)
            {
                throw new ArgumentException(KeyUtilityErrors.EmptyStringPath, "keyFilePath");
            }

            byte[] token = CreateTokenFromPrivateKeyFile(keyFilePath);
            if (null != token)
            {
                if (8 == token.Length)
                {
                    return StringUtility.FormatByteArrayAsText(token).ToUpper(CultureInfo.InvariantCulture);
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a token from a public key file.
        /// </summary>
        /// <param name="keyFilePath">The path of the key file.</param>
        /// <returns>A byte array containing the as-is token or <b>null</b> if the key file cannot be found.</returns>
        public static byte[] CreateTokenFromPublicKeyFile(string keyFilePath)
        {
            if (null == keyFilePath)
            {
                throw new ArgumentNullException("keyFilePath");
            }

            if (0 == keyFilePath.Length)
            {
                throw new ArgumentException(KeyUtilityErrors.EmptyStringPath, "keyFilePath");
            }

            // A missing file gives null and not an exception. A file that can't be read, or a key
            // that isn't valid, still throws.
            if (File.Exists(keyFilePath))
            {
                return CreateTokenFromPublicKey(File.ReadAllBytes(keyFilePath));
            }

            return null;
        }

        /// <summary>
        /// Creates a token from a private key file.
        /// </summary>
        /// <param name="keyFilePath">The path of the key file.</param>
        /// <returns>A byte array containing the as-is token or <b>null</b> if the key file cannot be found.</returns>
        public static byte[] CreateTokenFromPrivateKeyFile(string keyFilePath)
        {
            if (null == keyFilePath)
            {
                throw new ArgumentNullException("keyFilePath");
            }

            if (0 == keyFilePath.Length)
            {
                throw new ArgumentException(KeyUtilityErrors.EmptyStringPath, "keyFilePath");
            }

            if (File.Exists(keyFilePath))
            {
                return CreateTokenFromPrivateKey(File.ReadAllBytes(keyFilePath));
            }

            return null;
        }

        /// <summary>
        /// Creates a token from a key.
        /// </summary>
        /// <param name="publicKey">The public key.
        /// </param>
        /// <returns>A byte array containing the key token.
        /// </returns>
        public static byte[] CreateTokenFromPublicKey(byte[] publicKey)
        {
            if (null == publicKey)
            {
                throw new ArgumentNullException("publicKey");
            }

            IntPtr blob = IntPtr.Zero;
            int keyLength = 0;
            // The native call allocates the blob. The finally block must free it on every path,
            // including the throws below.
            bool fwSuccess = NativeMethods.StrongNameTokenFromPublicKey(publicKey, publicKey.Length, out blob, out keyLength);

            try
            {
                if (!fwSuccess || System.IntPtr.Zero == blob)
                {
                    throw new InvalidOperationException();
                }

                // int.MaxValue < keyLength can never be true for an int. Only the check for zero
                // or a negative length has any effect.
                if (0 >= keyLength || int.MaxValue < keyLength)
                {
                    throw new InvalidOperationException();
                }

                // move the contents of the token BLOB to a more manageable data structure.
                byte[] token = new byte[keyLength];
                // The token is copied into a managed array before the native buffer is freed in
                // the finally block.
                Marshal.Copy(blob, token, 0, keyLength);

                // finally, return the as-is token
                return token;
            }
            finally
            {
                if (System.IntPtr.Zero != blob)
                {
                    NativeMethods.StrongNameFreeBuffer(blob);
                }
            }
        }

        /// <summary>
        /// Creates a token from a key.
        /// </summary>
        /// <param name="privateKey">The private key.
        /// </param>
        /// <returns>A byte array containing the key token.
        /// </returns>
        public static byte[] CreateTokenFromPrivateKey(byte[] privateKey)
        {
            if (null == privateKey)
            {
                throw new ArgumentNullException("privateKey");
            }

            IntPtr blob = IntPtr.Zero;
            int keyLength = 0;
            // Gets the public key from the private key blob. The null first argument means no
            // named key container is used, only the given bytes.
            bool fwSuccess = NativeMethods.StrongNameGetPublicKey(null, privateKey, privateKey.Length, out blob, out keyLength);

            try
            {
                if (!fwSuccess || System.IntPtr.Zero == blob)
                {
                    throw new InvalidOperationException();
                }

                if (0 >= keyLength || int.MaxValue < keyLength)
                {
                    throw new InvalidOperationException();
                }

                // move the contents of the public key BLOB to a more manageable data structure.
                byte[] token = new byte[keyLength];
                Marshal.Copy(blob, token, 0, keyLength);

                // finally, return the token of the public key
                return KeyUtility.CreateTokenFromPublicKey(token);
            }
            finally
            {
                if (System.IntPtr.Zero != blob)
                {
                    NativeMethods.StrongNameFreeBuffer(blob);
                }
            }
        }

        /// <summary>
        /// These are the strong-name functions of mscoree. Each buffer they return must be released
        /// with StrongNameFreeBuffer.
        /// </summary>
        internal static class NativeMethods
        {
            [DllImport("mscoree.dll")]
            internal static extern bool StrongNameTokenFromPublicKey([In, MarshalAs(
                UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] publicKey, int publicKeySize, out IntPtr
                tokenBlob, [MarshalAs(UnmanagedType.U4)]out int tokenSize);

            [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
            internal static extern bool StrongNameGetPublicKey([MarshalAs(UnmanagedType.LPWStr)]
                string pwzKeyContainer, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
                byte[] pbKeyBlob, int cbKeyBlob, out IntPtr publicKeyBlob, [MarshalAs(UnmanagedType.U4)]
                out int publicKeySize);

            [DllImport("mscoree.dll")]
            internal static extern void StrongNameFreeBuffer(IntPtr pbMemory);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class KeyUtilityErrors
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal KeyUtilityErrors()
        {
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    // The resource name is built in. If that resource is missing from the
                    // assembly, GetString throws when EmptyStringPath is read.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WixToolset.KeyUtilityErrors", typeof(KeyUtilityErrors).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Emtpy string is not a valid path.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string EmptyStringPath
        {
            get
            {
                return ResourceManager.GetString("EmptyStringPath", resourceCulture);
            }
        }
    }
}
