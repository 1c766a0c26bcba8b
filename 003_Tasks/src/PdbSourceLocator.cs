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

    /// <summary>
    /// Returns null when there is no PdbReader, when the member has no location, or when the
    /// symbols give no document path; only the first location is used.
    /// </summary>
    internal SourceSpan FindSourceSpan(TypeDefinitionMember member)
    {
        if (PdbReader == null)
        {
            return null;
        }

        SourceSpan result = null;

        var location = member.Locations.FirstOrDefault();
        if (location != null)
        {
            var sourceLocation = PdbReader.GetPrimarySourceLocationsFor(location).FirstOrDefault();
            // A source location that has an empty document path is treated the same as no
            // location.
            if (sourceLocation != null && !string.IsNullOrEmpty(sourceLocation.Document.Location))
            {
                var r = new SourceSpan();
                r.FilePath = sourceLocation.Document.Location;
                r.StartLine = sourceLocation.StartLine;
                r.EndLine = sourceLocation.EndLine;
                r.StartColumn = sourceLocation.StartColumn;
                r.EndColumn = sourceLocation.EndColumn;
                result = r;
            }
        }

        return result;
    }
}
