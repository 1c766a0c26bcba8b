namespace ZennoVex.Nimbus.Build.Tasks
{
    /// <summary>
    /// The resource script of the version-id DLL: a VERSIONINFO resource whose @...@ tokens
    /// GenerateVersionIdFile fills from the input assembly.
    /// </summary>
    internal static class IviVersionIdFileTemplate
    {
        internal const string FileText =
@"#include <winver.h>

VS_VERSION_INFO VERSIONINFO
 FILEVERSION @FILEMAJORVERSION@,@FILEMINORVERSION@,@FILEBUILDVERSION@,@VERSIONCODE@
 PRODUCTVERSION @FILEMAJORVERSION@,@FILEMINORVERSION@,@FILEBUILDVERSION@,@VERSIONCODE@
 FILEFLAGSMASK 0x3fL
 FILEFLAGS 0x0L
 FILEOS VOS_NT_WINDOWS32
 FILETYPE VFT_DLL
 FILESUBTYPE VFT2_UNKNOWN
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
