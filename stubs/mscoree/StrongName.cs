// Stand-in for the strong-name entry points of mscoree.dll (StrongNameGetPublicKey,
// StrongNameTokenFromPublicKey, StrongNameFreeBuffer), which only the .NET Framework on Windows has.
// Same contract: results come back in unmanaged buffers that the caller frees with StrongNameFreeBuffer.
// The public key blob is built from a key-pair (.snk) blob: SigAlgID, HashAlgID (SHA-1), size, then the
// RSA public key (PUBLICKEYBLOB header, RSAPUBKEY "RSA1", modulus). The token is the last 8 bytes of
// the SHA-1 of the public key blob, reversed.
namespace Mscoree
{
    using System;
    using System.Buffers.Binary;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;

    /// <summary>
    /// The strong-name functions of mscoree.dll that the project calls.
    /// </summary>
    public static class StrongName
    {
        private const int CalgSha1 = 0x8004;
        private const int PublicKeyBlobType = 0x06;
        private const int PrivateKeyBlobType = 0x07;
        private const int RsaPrivateMagic = 0x32415352; // "RSA2"
        private const int RsaPublicMagic = 0x31415352;  // "RSA1"

        /// <summary>
        /// Gets the public key blob of a key pair blob (a .snk file's content). Key containers are not
        /// supported: <paramref name="keyContainer"/> must be null.
        /// </summary>
        public static bool StrongNameGetPublicKey(string keyContainer, byte[] keyBlob, int keyBlobSize, out IntPtr publicKeyBlob, out int publicKeyBlobSize)
        {
            publicKeyBlob = IntPtr.Zero;
            publicKeyBlobSize = 0;
            // BLOBHEADER (8 bytes), RSAPUBKEY (12 bytes), then the modulus.
            if (keyContainer != null || keyBlob == null || keyBlobSize < 20 || keyBlobSize > keyBlob.Length
                || keyBlob[0] != PrivateKeyBlobType || BinaryPrimitives.ReadInt32LittleEndian(keyBlob.AsSpan(8)) != RsaPrivateMagic)
            {
                return false;
            }
            int algorithm = BinaryPrimitives.ReadInt32LittleEndian(keyBlob.AsSpan(4));
            int modulusLength = BinaryPrimitives.ReadInt32LittleEndian(keyBlob.AsSpan(12)) / 8;
            if (modulusLength <= 0 || keyBlobSize < 20 + modulusLength)
            {
                return false;
            }

            var result = new byte[12 + 20 + modulusLength];
            BinaryPrimitives.WriteInt32LittleEndian(result.AsSpan(0), algorithm);
            BinaryPrimitives.WriteInt32LittleEndian(result.AsSpan(4), CalgSha1);
            BinaryPrimitives.WriteInt32LittleEndian(result.AsSpan(8), 20 + modulusLength);
            Array.Copy(keyBlob, 0, result, 12, 20 + modulusLength);
            result[12] = PublicKeyBlobType;
            BinaryPrimitives.WriteInt32LittleEndian(result.AsSpan(20), RsaPublicMagic);
            publicKeyBlob = ToUnmanaged(result, out publicKeyBlobSize);
            return true;
        }

        /// <summary>
        /// Gets the 8-byte public key token of a public key blob.
        /// </summary>
        public static bool StrongNameTokenFromPublicKey(byte[] publicKeyBlob, int publicKeyBlobSize, out IntPtr strongNameToken, out int strongNameTokenSize)
        {
            strongNameToken = IntPtr.Zero;
            strongNameTokenSize = 0;
            // The 16-byte ECMA key, or a header whose size field matches the key that follows it.
            if (publicKeyBlob == null || publicKeyBlobSize > publicKeyBlob.Length || publicKeyBlobSize < 16
                || (publicKeyBlobSize > 16 && BinaryPrimitives.ReadInt32LittleEndian(publicKeyBlob.AsSpan(8)) != publicKeyBlobSize - 12))
            {
                return false;
            }

            byte[] hash = SHA1.HashData(publicKeyBlob.AsSpan(0, publicKeyBlobSize));
            strongNameToken = ToUnmanaged(hash.Skip(hash.Length - 8).Reverse().ToArray(), out strongNameTokenSize);
            return true;
        }

        /// <summary>
        /// Frees a buffer returned by the functions above.
        /// </summary>
        public static void StrongNameFreeBuffer(IntPtr buffer)
        {
            Marshal.FreeHGlobal(buffer);
        }

        private static IntPtr ToUnmanaged(byte[] bytes, out int size)
        {
            size = bytes.Length;
            IntPtr buffer = Marshal.AllocHGlobal(size);
            Marshal.Copy(bytes, 0, buffer, size);
            return buffer;
        }
    }
}
