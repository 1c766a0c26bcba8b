namespace ZennoVex.Nimbus.Build.Tasks
{
    /// <summary>
    /// The resource script of the version-id DLL: a VERSIONINFO resource whose @...@ tokens
    /// GenerateVersionIdFile fills from the input assembly. The resource id and the VS_VERSION_INFO,
    /// VOS_NT_WINDOWS32, VFT_DLL and VFT2_UNKNOWN values are written as numbers, so the script needs
    /// no header.
    /// </summary>
    internal static class IviVersionIdFileTemplate
    {
        internal const string FileText =
@"1 VERSIONINFO
 FILEVERSION @FILEMAJORVERSION@,@FILEMINORVERSION@,@FILEBUILDVERSION@,@VERSIONCODE@
 PRODUCTVERSION @FILEMAJORVERSION@,@FILEMINORVERSION@,@FILEBUILDVERSION@,@VERSIONCODE@
 FILEFLAGSMASK 0x3fL
 FILEFLAGS 0x0L
 FILEOS 0x40004L
 FILETYPE 0x2L
 FILESUBTYPE 0x0L
BEGIN
    BLOCK ""StringFileInfo""
    BEGIN
        BLOCK ""040904b0""
        BEGIN
            VALUE ""Comments"", ""@COMMENTS@""
            VALUE ""CompanyName"", ""@COMPANYNAME@""
            VALUE ""FileDescription"", ""@FILEDESCRIPTION@""
            VALUE ""FileVersion"", ""@FILEMAJORVERSION@.@FILEMINORVERSION@.@FILEBUILDVERSION@.@VERSIONCODE@""
            VALUE ""InternalName"", ""@INTERNALNAME@""
            VALUE ""LegalTrademarks"", ""@LEGALTRADEMARKS@""
            VALUE ""OriginalFilename"", ""@ORIGINALFILENAME@""
            VALUE ""ProductName"", ""@PRODUCTNAME@""
            VALUE ""ProductVersion"", ""@FILEMAJORVERSION@.@FILEMINORVERSION@.@FILEBUILDVERSION@.@VERSIONCODE@""
        END
    END
    BLOCK ""VarFileInfo""
    BEGIN
        VALUE ""Translation"", 0x409, 1200
    END
END
";
    }
}
