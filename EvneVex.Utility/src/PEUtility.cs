namespace EvneVex.Utility
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Utilities for decoding PE assemblies.
    /// </summary>
    public static class PEUtility
    {
        /// <summary>
        /// Gets the module version id for an assembly.
        /// </summary>
        /// <param name="assemblyFilePath">Path to the assembly file being probed.</param>
        /// <returns>Module version id (MVID) of the assembly, or Guid.Empty if it could not be determined.</returns>
        public static Guid GetModuleVersionId(string assemblyFilePath)
        {
            // The header parser is tried first so the common case never loads the assembly; it
            // signals failure with Guid.Empty, which is also what the method returns if the
            // reflection fallback fails.
            Guid moduleVersionId = PEUtility.CheckManually(assemblyFilePath);
            if (moduleVersionId == Guid.Empty)
            {
                // Fallback path: the callback returns the manifest module's MVID, and anything
                // that is not a Guid is treated as failure, leaving Guid.Empty.
                object result = ReflectionUtility.ProcessAssembly(assemblyFilePath, (path, assembly, state) => assembly.ManifestModule.ModuleVersionId, null, false);
                if (result is Guid)
                {
                    moduleVersionId = (Guid)result;
                }
            }

            return moduleVersionId;
        }

        /// <summary>
        /// Manually probes an assembly for its module version id.
        /// </summary>
        /// <param name="assemblyFilePath">Path to the assembly file being probed.</param>
        /// <returns>Module version id, or Guid.Empty if it could not be found.</returns>
        private static Guid CheckManually(string assemblyFilePath)
        {
            Guid moduleVersionId = Guid.Empty;
            // Every early return below yields Guid.Empty and lets the using block close the file;
            // a truncated or malformed file can still throw from the reads.
            using (var reader = new BinaryReader(File.OpenRead(assemblyFilePath)))
            {
                // Move to the start of DOSHeader.
                if (!PEUtility.Equal(reader, 0x00, PEUtility.Dos.Magic))
                {
                    return moduleVersionId; // invalid DOS magic
                }

                // Move to peHeaderOffset.
                reader.BaseStream.Position = 0x3C;
                // The DOS header stores the file offset of the PE signature at 0x3C; this value is
                // taken as-is and used to seek.
                int peHeaderOffset = reader.ReadInt32();

                // Move to PESignature and IMAGE_FILE_HEADER.
                if (!PEUtility.Equal(reader, peHeaderOffset, PEUtility.IMAGEFILEHEADER.Pe))
                {
                    return moduleVersionId; // missing or invalid PE magic
                }

                // Machine field of IMAGE_FILE_HEADER, read directly after the 4-byte PE signature.
                ushort type = reader.ReadUInt16();
                if (type != 0x14C && type != 0x8664)
                {
                    return moduleVersionId; // machine type is neither x86 nor x64.
                }

                // Move to Optional Header Magic Value.
                bool x64 = type == 0x8664;
                // The section count is needed later to read the section table that follows the
                // optional header.
                ushort sections = reader.ReadUInt16();
                // Skips TimeDateStamp, PointerToSymbolTable, NumberOfSymbols, SizeOfOptionalHeader
                // and Characteristics (4+4+4+2+2 = 16 bytes), landing on the optional header
                // magic.
                reader.BaseStream.Position += 16; // Position of OptionalHeader Magic bytes.

                // Check Optional Header Magic value is either
                // PE32 (0x10b) or PE32+ (0x20b)
                ushort magic = reader.ReadUInt16();
                if (magic != 0x10B && magic != 0x20B)
                {
                    return moduleVersionId; // bad magic value.
                }

                // An x64 machine type must use the PE32+ layout, because the offsets below depend
                // on which layout is assumed.
                if (x64 && magic != 0x20B)
                {
                    return moduleVersionId; // architecture mismatch.
                }

                // Move to the CLI header data directory entry.
                int ptrDelta = x64 ? 24 : 28;
                // The reader already sits 2 bytes into the optional header, past the magic.
                ptrDelta -= 2; // magic has already been deserialized.
                // Together with the previous value this reaches the data directories: 24-2+88 =
                // 110 bytes for PE32+, 28-2+68 = 94 bytes for PE32, measured from after the magic.
                ptrDelta += x64 ? 88 : 68; // Skip the remaining optional header fields.
                // Skips the first 14 data directory entries of 8 bytes each (RVA and size),
                // reaching entry 14, the CLI header.
                ptrDelta += 14 * 8;

                // Read the CLI header data directory entry.
                reader.BaseStream.Position += ptrDelta;
                uint rva = reader.ReadUInt32();
                // The size of the CLI header is not needed.
                reader.ReadUInt32();
                if (rva == 0)
                {
                    // Without a CLI header RVA the image has no managed metadata.
                    return moduleVersionId; // never linked against managed code.
                }

                // Skip the reserved data directory entry.
                reader.ReadUInt64();

                // Deserialize all section table headers.
                var headers = new List<PEUtility.IMAGESECTIONHEADER>();
                for (int i = 0; i < sections; i++)
                {
                    // The section table starts right after the 16th (reserved) data directory, so
                    // the reader must already sit past it here.
                    headers.Add(PEUtility.IMAGESECTIONHEADER.Read(reader));
                }

                // Single throws when no section contains the RVA, or when more than one does.
                PEUtility.IMAGESECTIONHEADER corHeader = PEUtility.GetSectionByRva(headers, rva);
                uint corPtr = PEUtility.GetPositionInSection(corHeader, rva);
                reader.BaseStream.Position = corPtr;

                // Read IMAGE_COR20_HEADER.MetaData.Rva and .MetaData.Size
                reader.ReadInt32();
                // Skips cb (4 bytes) and the major and minor runtime versions (2 bytes each) to
                // reach the MetaData directory.
                reader.ReadUInt16();
                reader.ReadUInt16();
                uint dataRva = reader.ReadUInt32();
                // The metadata size is not needed.
                reader.ReadUInt32();

                // Move to StorageSignature and StorageHeader
                uint dataPtr = PEUtility.GetPositionInSection(corHeader, dataRva);
                reader.BaseStream.Position = dataPtr;
                byte[] id = reader.ReadBytes(4);
                reader.ReadUInt16();
                reader.ReadUInt16();
                reader.ReadUInt32();
                // Length of the version string that follows; it is skipped, so a corrupt length
                // can move the reader past the end of the stream.
                uint length = reader.ReadUInt32();
                reader.ReadBytes((int)length);
                reader.ReadUInt16(); // storage flags
                ushort streams = reader.ReadUInt16();

                // The signature is checked only after the header has been read; a mismatch still
                // returns Guid.Empty.
                if (!Enumerable.SequenceEqual(id, PEUtility.STORAGESIGNATURE.Id))
                {
                    return moduleVersionId; // no metadata signature
                }

                uint guidRva = 0;
                uint blobRva = 0;
                for (int i = 0; i < streams; i++)
                {
                    // Stream header offsets are relative to the start of the metadata root, so
                    // they are added to dataPtr below.
                    uint offset = reader.ReadUInt32(); // storage offset.
                    reader.ReadUInt32(); // size.

                    var buffer = new StringBuilder();
                    bool complete = false;
                    while (!complete)
                    {
                        // Stream names are null-terminated; ReadChar uses the reader's default
                        // UTF-8 decoding, which matches ASCII names.
                        char c = reader.ReadChar();
                        complete = (c == '\0');
                        if (!complete)
                        {
                            buffer.Append(c);
                        }
                    }

                    uint alignment = 4;
                    // Stream headers are padded to a 4-byte boundary after the name, for example
                    // position 0x1D becomes 0x20.
                    long skip = PEUtility.Align(reader.BaseStream.Position, alignment);
                    reader.BaseStream.Position = skip;
                    string id1 = buffer.ToString();
                    switch (id1)
                    {
                        case "#GUID":
                            guidRva = dataPtr + offset;
                            break;

                        case "#Blob":
                            blobRva = dataPtr + offset;
                            break;
                    }
                }

                // A stream offset of 0 would equal dataPtr, so that case also counts as not found.
                if (guidRva == 0 || blobRva == 0 || guidRva == dataPtr || blobRva == dataPtr)
                {
                    return moduleVersionId; // required streams not found, bail.
                }

                // The 16 bytes are read at the #GUID stream position
                // found above.
                reader.BaseStream.Position = guidRva;

                // Read the module version id.
                moduleVersionId = new Guid(reader.ReadBytes(16));
            }

            return moduleVersionId;
        }

        /// <summary>
        /// Gets the header for a section given a relative virtual address
        /// within the section.
        /// </summary>
        /// <param name="headers">List of all section table headers.</param>
        /// <param name="rva">Relative virtual address from which to position to section.</param>
        /// <returns>Section table header.</returns>
        private static PEUtility.IMAGESECTIONHEADER GetSectionByRva(IEnumerable<PEUtility.IMAGESECTIONHEADER> headers, uint rva)
        {
            // Containment uses Size, the raw data size, rather than VirtualSize.
            PEUtility.IMAGESECTIONHEADER result = headers.Single(h => rva >= h.VirtualAddress && rva < h.VirtualAddress + h.Size);
            return result;
        }

        /// <summary>
        /// Gets the file position given a relative virtual address.
        /// </summary>
        /// <param name="header">The section that contains the rva.</param>
        /// <param name="rva">Relative virtual address in the section.</param>
        /// <returns>Position in the file for the given rva.</returns>
        private static uint GetPositionInSection(PEUtility.IMAGESECTIONHEADER header, uint rva)
        {
            // Unsigned arithmetic: an RVA below the section start wraps around to a very large
            // position instead of failing.
            uint delta = rva - header.VirtualAddress;
            uint ptr = header.DataPtr + delta;
            return ptr;
        }

        /// <summary>
        /// Rounds up a value to match alignment.
        /// </summary>
        /// <param name="value">The value to be aligned.</param>
        /// <param name="alignment">The required alignment.</param>
        /// <returns>The value aligned by the alignment.</returns>
        private static long Align(long value, uint alignment)
        {
            // This bit mask assumes the alignment is a power of two; for example 13 with alignment
            // 4 gives remainder 1 and rounds up to 16.
            long remainder = (value & (alignment - 1));
            if (remainder != 0)
            {
                value += (alignment - remainder);
            }

            return value;
        }

        /// <summary>
        /// Checks if a stream contains bytes at a given position.
        /// </summary>
        /// <param name="reader">Binary reader with base stream.</param>
        /// <param name="position">Position inside the stream to move to.</param>
        /// <param name="bytes">Sequence of bytes that might exist at the requested position.</param>
        /// <returns>True if the sequence of bytes exist in the stream at the position, false otherwise.</returns>
        private static bool Equal(BinaryReader reader, long position, params byte[] bytes)
        {
            reader.BaseStream.Position = position;
            // A short read at the end of the file returns fewer bytes, so the comparison fails
            // instead of throwing.
            return Enumerable.SequenceEqual(reader.ReadBytes(bytes.Length), bytes);
        }

        /// <summary>
        /// Grouping to make coding more explicit.
        /// </summary>
        private static class Dos
        {
            /// <summary>
            /// MS-DOS Magic value.
            /// </summary>
            internal static readonly byte[] Magic = new byte[] { 0x4D, 0x5A };
        }

        /// <summary>
        /// Grouping to make coding more explicit.
        /// </summary>
        private static class IMAGEFILEHEADER
        {
            /// <summary>
            /// Microsoft PE Magic value.
            /// </summary>
            internal static readonly byte[] Pe = new byte[] { 0x50, 0x45, 0x00, 0x00 };
        }

        /// <summary>
        /// Grouping to make coding more explicit.
        /// </summary>
        private static class STORAGESIGNATURE
        {
            /// <summary>
            /// Storage Signature Value for .NET header identification.
            /// </summary>
            internal static readonly byte[] Id = new byte[] { 0x42, 0x53, 0x4A, 0x42 };
        }

        /// <summary>
        /// Section table header.
        /// </summary>
        private class IMAGESECTIONHEADER
        {
            /// <summary>
            /// Name of the section.
            /// </summary>
            internal string Name { get; private set; }

            /// <summary>
            /// Total size of the section when loaded into memory, or 0 for executable images.
            /// </summary>
            internal uint VirtualSize { get; private set; }

            /// <summary>
            /// Virtual relative address.
            /// </summary>
            internal uint VirtualAddress { get; private set; }

            /// <summary>
            /// Size of raw data for this section in bytes.
            /// </summary>
            internal uint Size { get; private set; }

            /// <summary>
            /// Location of data for this section in the file.
            /// </summary>
            internal uint DataPtr { get; private set; }

            /// <summary>
            /// Location of relocations for this section in the file.
            /// </summary>
            internal uint RelocationsPtr { get; private set; }

            /// <summary>
            /// Location of line numbers for this section in the file.
            /// </summary>
            internal uint LineNumbersPtr { get; private set; }

            /// <summary>
            /// Number of relocations in the section.
            /// </summary>
            internal ushort RelocationsCount { get; private set; }

            /// <summary>
            /// number of line numbers in the section.
            /// </summary>
            internal ushort LineNumbersCount { get; private set; }

            /// <summary>
            /// Section characteristics as a 32-bit integer.
            /// </summary>
            internal uint Attributes { get; private set; }

            /// <summary>
            /// Read the Image Section Header struct.
            /// </summary>
            /// <param name="reader">Binary reader with base stream.</param>
            /// <returns>Image section header.</returns>
            internal static PEUtility.IMAGESECTIONHEADER Read(BinaryReader reader)
            {
                // Fields are read in the fixed 40-byte IMAGE_SECTION_HEADER order; reordering
                // these reads would misparse every later header.
                byte[] name = reader.ReadBytes(8);
                uint virtualSize = reader.ReadUInt32();
                uint virtualAddress = reader.ReadUInt32();
                uint size = reader.ReadUInt32();
                uint dataPtr = reader.ReadUInt32();
                uint relocationsPtr = reader.ReadUInt32();
                uint lineNumbersPtr = reader.ReadUInt32();
                ushort relocationsCount = reader.ReadUInt16();
                ushort lineNumbersCount = reader.ReadUInt16();
                uint attributes = reader.ReadUInt32();
                var header = new PEUtility.IMAGESECTIONHEADER();
                // The 8-byte name keeps any trailing null padding.
                header.Name = Encoding.ASCII.GetString(name);
                header.VirtualSize = virtualSize;
                header.VirtualAddress = virtualAddress;
                header.Size = size;
                header.DataPtr = dataPtr;
                header.RelocationsPtr = relocationsPtr;
                header.LineNumbersPtr = lineNumbersPtr;
                header.RelocationsCount = relocationsCount;
                header.LineNumbersCount = lineNumbersCount;
                header.Attributes = attributes;
                return header;
            }
        }
    }
}
