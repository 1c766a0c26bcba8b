namespace ZennoVex.Utility
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// KeyUtility support converting a public key to a strong name token.
    /// </summary>
    public static class KeyUtility
    {
        #region PUBLIC STATIC METHODS

        /// <summary>
        /// Creates the strong name token string given a full qualfied key file path
        /// of a publics key.
        /// </summary>
        /// <param name="keyFilePath">File path to public key on disk</param>
        /// <returns>Returns a string containing the token value</returns>
        public static string CreateTokenStringFromPublicKeyFile(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException("keyFilePath");
            }

            if (keyFilePath.Length == 0)
            {
                throw new ArgumentException(KeyUtilityErrors.FilePathMissing, "keyFilePath");
            }

            byte[] tokenBytes = CreateTokenFromPublicKeyFile(keyFilePath);
            // A strong-name token is 8 bytes; any other length, or a missing file, gives null
            // rather than an exception.
            if (tokenBytes != null && tokenBytes.Length == 8)
            {
                // Upper-cased with the invariant culture so the token text does not vary with the
                // current locale.
                return TextUtil.FormatByteArrayAsText(tokenBytes).ToUpper(CultureInfo.InvariantCulture);
            }

            return null;
        }

        /// <summary>
        /// Creates the strong name token string given a pair of a private/public key.
        /// </summary>
        /// <param name="keyFilePath">File path to private key on disk</param>
        /// <returns>Returns a string containing the token value</returns>
        public static string CreateTokenStringFromPrivateKeyFile(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException("keyFilePath");
            }

            if (keyFilePath.Length == 0)
            {
                throw new ArgumentException(KeyUtilityErrors.FilePathMissing, "keyFilePath");
            }

            byte[] tokenBytes = CreateTokenFromPrivateKeyFile(keyFilePath);
            if (tokenBytes != null && tokenBytes.Length == 8)
            {
                return TextUtil.FormatByteArrayAsText(tokenBytes).ToUpper(CultureInfo.InvariantCulture);
            }

            return null;
        }

        /// <summary>
        /// Creates the strong name token from a public key file.
        /// </summary>
        /// <param name="keyFilePath">File path to public key on disk</param>
        /// <returns>Returns an array containing the token</returns>
        public static byte[] CreateTokenFromPublicKeyFile(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException("keyFilePath");
            }

            if (keyFilePath.Length == 0)
            {
                throw new ArgumentException(KeyUtilityErrors.FilePathMissing, "keyFilePath");
            }

            // A missing file returns null instead of throwing; read errors on an existing file
            // still throw.
            if (File.Exists(keyFilePath))
            {
                return CreateTokenFromPublicKey(File.ReadAllBytes(keyFilePath));
            }

            return null;
        }

        /// <summary>
        /// Creates the strong name token from a the public key of a private/public key.
        /// </summary>
        /// <param name="keyFilePath">File path to private key on disk</param>
        /// <returns>Returns an array containing the token</returns>
        public static byte[] CreateTokenFromPrivateKeyFile(string keyFilePath)
        {
            if (keyFilePath == null)
            {
                throw new ArgumentNullException("keyFilePath");
            }

            if (keyFilePath.Length == 0)
            {
                throw new ArgumentException(KeyUtilityErrors.FilePathMissing, "keyFilePath");
            }

            if (File.Exists(keyFilePath))
            {
                // The key file may hold a key pair; its public part is taken out before hashing.
                return CreateTokenFromPrivateKey(File.ReadAllBytes(keyFilePath));
            }

            return null;
        }

        /// <summary>
        /// Creates the strong name public key token from the strong name public key.
        /// This token is used to refer to a particular strong name
        /// assembly (eg. it is part of a StrongNameIdentityPermission object). Note that
        /// this blob is simply a SHA1 hash reduced to 64 bits, which means that accidental
        /// collisions are extremely unlikely, but high-speed intentional collisions are
        /// possible in principle.
        /// </summary>
        /// <param name="publicKey">Array containing a public key.</param>
        /// <returns>Returns an array containing the token</returns>
        public static byte[] CreateTokenFromPublicKey(byte[] publicKey)
        {
            if (publicKey == null)
            {
                throw new ArgumentNullException("publicKey");
            }

            IntPtr token = IntPtr.Zero;
            int tokenLength = 0;

            // On success the native call allocates the token buffer, which must be released with
            // StrongNameFreeBuffer, not by the managed heap.
            bool result = NativeMethods.StrongNameTokenFromPublicKey(
                publicKey,
                publicKey.Length,
                out token,
                out tokenLength);

            try
            {
                // Failure throws only after the call, inside try, so finally still frees any
                // buffer that was returned.
                if (!result || token == IntPtr.Zero)
                {
                    throw new InvalidOperationException();
                }

                // Length is checked as positive before allocating, so Marshal.Copy never reads
                // from a zero or negative size.
                if ((tokenLength <= 0) || (tokenLength > int.MaxValue))
                {
                    throw new InvalidOperationException();
                }

                byte[] tokenBytes = new byte[tokenLength];
                // The bytes are copied into managed memory before the finally block frees the
                // native buffer.
                Marshal.Copy(token, tokenBytes, 0, tokenLength);
                return tokenBytes;
            }
            finally
            {
                if (token != IntPtr.Zero)
                {
                    NativeMethods.StrongNameFreeBuffer(token);
                }
            }
        }

        /// <summary>
        /// Creates the strong name public key token from the public or symmetric key.
        /// This token is used to refer to a particular strong name
        /// assembly (eg. it is part of a StrongNameIdentityPermission object). Note that
        /// this blob is simply a SHA1 hash reduced to 64 bits, which means that accidental
        /// collisions are extremely unlikely, but high-speed intentional collisions are
        /// possible in principle.
        /// </summary>
        /// <param name="privateKey">Array containing a private key.</param>
        /// <returns>Returns an array containing the token</returns>
        public static byte[] CreateTokenFromPrivateKey(byte[] privateKey)
        {
            if (privateKey == null)
            {
                throw new ArgumentNullException("privateKey");
            }

            IntPtr publicKey = IntPtr.Zero;
            int publicKeyLength = 0;

            // A null container name makes the call read the key pair from the supplied blob
            // instead of a named container.
            bool result = NativeMethods.StrongNameGetPublicKey(
                null,
                privateKey,
                privateKey.Length,
                out publicKey,
                out publicKeyLength);

            try
            {
                if (!result || publicKey == IntPtr.Zero)
                {
                    throw new InvalidOperationException();
                }

                if ((publicKeyLength <= 0) || (publicKeyLength > int.MaxValue))
                {
                    throw new InvalidOperationException();
                }

                byte[] unmanagedPublicKeyBytes = new byte[publicKeyLength];
                Marshal.Copy(publicKey, unmanagedPublicKeyBytes, 0, publicKeyLength);
                // The public key is copied out before its native buffer is freed, then hashed into
                // a token by a second native call.
                return CreateTokenFromPublicKey(unmanagedPublicKeyBytes);
            }
            finally
            {
                if (publicKey != IntPtr.Zero)
                {
                    NativeMethods.StrongNameFreeBuffer(publicKey);
                }
            }
        }

        #endregion

        /// <summary>
        /// Private PinvokeImport stubs
        /// </summary>
        internal static class NativeMethods
        {
            /// <summary>
            /// These entry points are mscoree.dll's, which only the .NET Framework on Windows has; here
            /// they hand on to its stand-in (stubs/mscoree).
            /// </summary>
            internal static bool StrongNameTokenFromPublicKey(
                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] publicKeyBlob,
                int publicKeyBlobSize,
                out IntPtr strongNameToken,
                [MarshalAs(UnmanagedType.U4)] out int strongNameTokenSize) => Mscoree.StrongName.StrongNameTokenFromPublicKey(publicKeyBlob, publicKeyBlobSize, out strongNameToken, out strongNameTokenSize);

            internal static bool StrongNameGetPublicKey(
                [MarshalAs(UnmanagedType.LPWStr)] string keyContainer,
                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] keyBlob,
                int keyBlobSize,
                out IntPtr publicKeyBlob,
                [MarshalAs(UnmanagedType.U4)] out int publicKeyBlobSize) => Mscoree.StrongName.StrongNameGetPublicKey(keyContainer, keyBlob, keyBlobSize, out publicKeyBlob, out publicKeyBlobSize);

            /// <summary>
            /// Every buffer returned by the two calls above must be passed here exactly once.
            /// </summary>
            internal static void StrongNameFreeBuffer(IntPtr buffer) => Mscoree.StrongName.StrongNameFreeBuffer(buffer);
        }
    }
}
