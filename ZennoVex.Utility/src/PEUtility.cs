using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
namespace ZennoVex.Utility
{
    /// <summary>
    /// Utility class for extracting data from PE images that for some reason cannot be done via managed code.
    /// </summary>
    public static class PEUtility
    {
        /// <summary>
        /// Returns managed module version id (i.e. MVID).
        /// </summary>
        /// <param name="assemblyFilePath">Fully qualified path to the assembly from which the MVID will be extracted from.</param>
        /// <returns>Returns an instance of <see cref="System.Guid"/> if the file path is a valid assembly; otherwise an empty Guid.</returns>
        public static Guid GetModuleVersionId(string assemblyFilePath)
        {
 	        // Reading the file header directly avoids loading the assembly; reflection is used
 	        // only when that read gives an empty Guid.
 	        Guid mvid = GetModuleVersionIDFromPE(assemblyFilePath);
            if (mvid == Guid.Empty)
            {
                string path = assemblyFilePath;
                if (_collectVersionIDProfile == null)
                {
                    // The delegate is created once and cached; this lazy setup is not
                    // synchronized, so two threads may each build one, which gives the same
                    // result.
                    _collectVersionIDProfile = ResolveMVID;
                }
                // Any result that is not a Guid leaves mvid empty, so the method returns
                // Guid.Empty rather than throwing.
                object result = ReflectionUtility.ProcessAssembly(path, _collectVersionIDProfile, null, false);
                if (result is Guid)
                {
                    mvid = (Guid)result;
                }
            }
            
            return mvid;
        }
        
        private static class PEHeader
        {
            internal static readonly byte[] SIGNATURE = new[] { (byte)'M', (byte)'Z' };
        }
        
        private static class COFFHeader
        {
            internal static readonly byte[] SIGNATURE = new[] { (byte)'P', (byte)'E', (byte)'\0', (byte)'\0' };
        }
        
        private static class MetadataSignature
        {
            internal static readonly byte[] SIGNATURE = new[] { (byte)'B', (byte)'S', (byte)'J', (byte)'B' };
        }
        
        private class SectionHeader
        {
            internal string Name { get; set; }

            internal uint VirtualSize { get; set; }

            internal uint VirtualAddress { get; set; }

            internal uint SizeOfRawData { get; set; }

            internal uint PointerToRawData { get; set; }

            internal uint PointerToRelocations { get; set; }

            internal uint PointerToLinenumbers { get; set; }

            internal ushort NumberOfRelocations { get; set; }

            internal ushort NumberOfLinenumbers { get; set; }

            internal uint Characteristics { get; set; }
            
            internal static SectionHeader Read(BinaryReader reader)
            {
                // Names are 8 bytes padded with NULs, so for example ".text" keeps its trailing
                // '\0' characters in Name.
                byte[] name = reader.ReadBytes(8);
                uint virtualSize = reader.ReadUInt32();
                uint virtualAddress = reader.ReadUInt32();
                uint sizeOfRawData = reader.ReadUInt32();
                uint pointerToRawData = reader.ReadUInt32();
                uint pointerToRelocations = reader.ReadUInt32();
                uint pointerToLinenumbers = reader.ReadUInt32();
                ushort numberOfRelocations = reader.ReadUInt16();
                ushort numberOfLinenumbers = reader.ReadUInt16();
                // The fields are read in on-disk order, 40 bytes per section header in total;
                // reordering these reads would shift every later field.
                uint characteristics = reader.ReadUInt32();

                var header = new SectionHeader();
                header.Name = Encoding.ASCII.GetString(name);
                header.VirtualSize = virtualSize;
                header.VirtualAddress = virtualAddress;
                header.SizeOfRawData = sizeOfRawData;
                header.PointerToRawData = pointerToRawData;
                header.PointerToRelocations = pointerToRelocations;
                header.PointerToLinenumbers = pointerToLinenumbers;
                header.NumberOfRelocations = numberOfRelocations;
                header.NumberOfLinenumbers = numberOfLinenumbers;
                header.Characteristics = characteristics;
                
                return header;
            }
        }

        /// <summary>
        /// Returns managed module version id (i.e. MVID) by directly examining the PE image and its metadata records.
        /// </summary>
        /// <param name="fileName">Assembly file name.</param>
        /// <returns>Module Version Id (MVID)</returns>
        private static Guid GetModuleVersionIDFromPE(string fileName)
        {
             // Every early return hands back Guid.Empty, which tells GetModuleVersionId to try the
             // reflection fallback.
             Guid mvid = Guid.Empty;

            // Read the file as raw bytes
            using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
            {
                // Check that we have a valid PE header from the beginning
                // 
                if (!Check(reader, 0, PEHeader.SIGNATURE))
                {
                    // No managed area
                    return mvid;
                }
         
                // 'PE/0x00/0x00'
                //
                // Try to get to the COFF header. This is a structure with physical location ptr at offset 0x3C
                //
                reader.BaseStream.Position = 0x3C;
                // The 4-byte value at 0x3C is the file offset of the "PE\0\0" signature.
                int coffOffset = reader.ReadInt32();

                // Make sure we're at the expected coffOffset
                if (!Check(reader, coffOffset, COFFHeader.SIGNATURE))
                {
                    // No managed area
                    return mvid;
                }

                // 
                // Skip the initial COFF signature 'PE'
                // Parse the COFF header to determine number of Section elements to parse
                //
                ushort machine = reader.ReadUInt16();

                // See if we get a PE32 or a PE32+ optional header
                //
                const int IMAGE_FILE_MACHINE_I386 = 0x014C;
                // Only x86 and x64 images are parsed here; other machine types return empty and go
                // to the reflection fallback.
                const int IMAGE_FILE_MACHINE_AMD64 = 0x8664;
                if (machine != IMAGE_FILE_MACHINE_I386 && 
                    machine != IMAGE_FILE_MACHINE_AMD64)
                {
                    // No managed area
                    return mvid;
                }
                // An x64 machine requires a PE32+ optional header; an x86 machine accepts either
                // header type.
                bool isPE32Plus = (machine == IMAGE_FILE_MACHINE_AMD64);

                // Number of section header elements
                ushort numberOfSections = reader.ReadUInt16();

                // Skip the rest of the COFF header up to the optional header
                reader.BaseStream.Position += 4 + 4 + 4 + 2 + 2;

                // Optional header signature, PE32 = 0x10B, PE32+ = 0x20B
                ushort optionalHeaderSignature = reader.ReadUInt16();
                // After the machine and section count, 16 bytes (timestamp, symbol pointer, symbol
                // count, optional header size, characteristics) are skipped, which puts the reader
                // on the optional header magic.
                if (optionalHeaderSignature != 0x10B && optionalHeaderSignature != 0x20B)
                {
                    // No managed area
                    return mvid;
                }

                if (isPE32Plus && optionalHeaderSignature != 0x20B)
                {
                    // No managed area
                    return mvid;
                }
            
                // Skip to the CLI header entry of the 'Data Directories'
                long cliHeaderRvaOffset = (isPE32Plus ? 24 : 28) - 2 + (isPE32Plus ? 88 : 68) + 112;
                // The magic was already read, hence the -2. For PE32 this is 26 + 68 + 112 = 206
                // bytes; for PE32+ it is 22 + 88 + 112 = 222. The 112 bytes cover the 14 data
                // directories that come before the CLI header entry.
                reader.BaseStream.Position += cliHeaderRvaOffset;

                // Retrieve the RVA and size of the CLI headers
                uint cliHeaderRva = reader.ReadUInt32();
                // The size of the CLI header is not needed and is read only to move past it.
                reader.ReadUInt32();
                if (cliHeaderRva == 0)
                {                
                    // No managed area
                    return mvid;
                }

                // Skip the reserved data directory entry
                reader.ReadUInt64();

                // Now read all the section headers
                List<SectionHeader> sectionHeaders = new List<SectionHeader>();
                for (int i = 0; i < numberOfSections; i++)
                {                
                    sectionHeaders.Add(SectionHeader.Read(reader));
                }
            
                // Find the image section containing the CLI header
                SectionHeader headerSection = FindSectionContainingSpecificRVA(sectionHeaders, cliHeaderRva);
                // If the RVA is in no section, or in more than one, Single throws, and that
                // exception reaches the caller.
                uint cliHeaderFileOffset = CalculateFileOffsetFromRVA(headerSection, cliHeaderRva);

                // Skip the CLI header to CLI metadata pointer.
                //      > cb = size of CLI header (4 bytes)
                //      > MajorRuntimeVersion and MinorRuntimeVersion (2 bytes each)
                // Read the RVA of the CLI metadata
                reader.BaseStream.Position = cliHeaderFileOffset;
                // The header size, major runtime version and minor runtime version are skipped,
                // leaving the reader on the metadata RVA.
                reader.ReadInt32();
                reader.ReadUInt16();
                reader.ReadUInt16();                
                uint cliMetadataRva = reader.ReadUInt32();
                // The metadata size is not used.
                reader.ReadUInt32();

                // Map the CLI metadata RVA through the section containing the CLI header
                uint cliMetadataFileOffset = CalculateFileOffsetFromRVA(headerSection, cliMetadataRva);

                // Read the metadata root: signature, major and minor version, reserved and version length
                reader.BaseStream.Position = cliMetadataFileOffset;
                byte[] sig = reader.ReadBytes(4);
                reader.ReadUInt16();
                reader.ReadUInt16();
                reader.ReadUInt32();
                // The version string length comes straight from the file and is trusted as it
                // stands.
                uint versionStringLength = reader.ReadUInt32();

                // Actually read the 'UTF8', NULL padded string
                reader.ReadBytes((int)versionStringLength);

                // Skip the flags and read the number of streams
                reader.ReadUInt16();
                // The signature is checked only after reading on, but nothing read so far is used
                // unless it matches.
                ushort numberOfStorageStreams = reader.ReadUInt16();

                // Must have 'BSJB' signatures in order to contain a VALID managed metadata!
                if (!sig.SequenceEqual(MetadataSignature.SIGNATURE))
                {
                    return mvid;
                }
            
                // The offset to the #GUID must be handled in order to find the blobs
                uint guidPtrMetadata = 0;
                uint mvidPtrMetadata = 0;
                // Each stream header is an offset, a size and a NUL-terminated name padded to a
                // 4-byte boundary.
                for (int i = 0; i < numberOfStorageStreams; i++)
                {                
                    // The 'Offset' of the stream relative to the metadata root
                    uint streamOffset = reader.ReadUInt32();

                    // Skip the 'Size' of the stream
                    reader.ReadUInt32();

                    // Stream-Name!
                    StringBuilder readchars = new StringBuilder();
                    bool foundEnd = false;
                    while (!foundEnd)
                    {
                        // ReadChar decodes with the reader's default UTF-8 encoding; stream names
                        // are ASCII, so each character is one byte.
                        char read = reader.ReadChar();
                        foundEnd = read == (char)0;
                        if (!foundEnd)
                        {
                            readchars.Append(read);
                        }
                    }

                    // Align by 4 bytes
                    long pos = AlignUp(reader.BaseStream.Position, 4);
                    // For example, after "#~\0" the position moves 3 bytes past the name; padding
                    // to 4 gives 4, so one pad byte is skipped.
                    reader.BaseStream.Position = pos;

                    // Remember the file offsets of the streams of interest
                    string name = readchars.ToString();
                    switch (name)
                    {
                        case "#GUID":
                            // The variable names are swapped: mvidPtrMetadata holds the #GUID heap
                            // offset and guidPtrMetadata holds the #~ table stream offset. Only
                            // the first is read from below.
                            mvidPtrMetadata = cliMetadataFileOffset + streamOffset;
                            break;
                        case "#~":
                            guidPtrMetadata = cliMetadataFileOffset + streamOffset;
                            break;
                    }
                }

                // Both streams must exist, and neither may start at an offset of zero from the
                // metadata root.
                if (mvidPtrMetadata == 0 ||
                    guidPtrMetadata == 0 ||
                    mvidPtrMetadata == cliMetadataFileOffset ||
                    guidPtrMetadata == cliMetadataFileOffset)
                {
                    // For some reason the GUID and the TILDE were not found. Should not be possible.
                    return mvid;
                }

                // Seek relative
                reader.BaseStream.Position = mvidPtrMetadata;

                // The MVID is the first entry of the #GUID heap
                mvid = new Guid(reader.ReadBytes(16));
            }
            
            // Return it
            return mvid;
        }
        
        private static SectionHeader FindSectionContainingSpecificRVA(IEnumerable<SectionHeader> sections, uint rva)
        {
            return sections.Single(section => (rva >= section.VirtualAddress) && (rva < (section.VirtualAddress + section.VirtualSize)));
        }
        
        private static uint CalculateFileOffsetFromRVA(SectionHeader section, uint rva)
        {
            // Offset of the RVA within the section it was loaded in
            uint totalOffsetFromRVA = rva - section.VirtualAddress;

            // This offset + the PE on-disk image offset is the RVA mapped to a file-offset by its section
            return section.PointerToRawData + totalOffsetFromRVA;
        }
        
        private static long AlignUp(long n, uint alignment)
        {
            // Alignment must be a power of two for this mask to work; for example, n = 13 with
            // alignment 4 gives x = 1, so n becomes 16.
            long x = n & (alignment - 1);
            if (x != 0)
            {
                n += alignment - x;
            }
            return n;
        }
        
        private static bool Check(BinaryReader reader, long offset, params byte[] bytes)
        {            
            // Go to position
            reader.BaseStream.Position = offset;

            // Read exactly the size of the provided byte array
            byte[] read = reader.ReadBytes(bytes.Length);

            // Compare identity
            return read.SequenceEqual(bytes);
        }

        /// <summary>
        /// Fallback ReflectionUtilityHandler in case the MVID cannot be found by raw PE inspection.
        /// </summary>
        private static object ResolveMVID(string path, Assembly assembly, object param)
        {
            return assembly.ManifestModule.ModuleVersionId;
        }
        
        private static ReflectionUtilityHandler _collectVersionIDProfile;
    }
}
