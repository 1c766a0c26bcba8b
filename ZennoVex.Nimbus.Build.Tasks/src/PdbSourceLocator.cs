/*
 * Maps a type member to the first source span recorded for it in a PDB, using the PdbReader given
 * at construction, and returns null whenever no usable span is found.
 */
using System.Linq;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

internal class PdbSourceLocator
{
    private PdbReader PdbReader
    {
        get; set;
    }

    internal PdbSourceLocator(PdbReader pdbReader)
    {
        PdbReader = pdbReader;
    }

    internal SourceSpan FindSourceSpan(TypeDefinitionMember member)
    {
        // Without a reader every lookup yields null, so callers must accept a null span.
        if (PdbReader == null)
        {
            return null;
        }

        SourceSpan result = null;

        // Only the member's first location, and the first primary source location for it, are
        // used.
        var location = member.Locations.FirstOrDefault();
        if (location != null)
        {
            var sourceLocation = PdbReader.GetPrimarySourceLocationsFor(location).FirstOrDefault();
            // A span whose document has no path counts as missing and yields null.
            if (sourceLocation != null && !string.IsNullOrEmpty(sourceLocation.Document.Location))
            {
                var span = new SourceSpan();
                span.FilePath = sourceLocation.Document.Location;
                span.StartLine = sourceLocation.StartLine;
                span.EndLine = sourceLocation.EndLine;
                span.StartColumn = sourceLocation.StartColumn;
                span.EndColumn = sourceLocation.EndColumn;
                result = span;
            }
        }

        return result;
    }
}
