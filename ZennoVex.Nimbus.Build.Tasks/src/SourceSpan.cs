/// <summary>
/// Plain data for a source file path with start and end line and column, filled by
/// PdbSourceLocator.
/// </summary>
internal class SourceSpan
{
    public string FilePath
    {
        get; set;
    }

    public int StartLine
    {
        get; set;
    }

    public int EndLine
    {
        get; set;
    }

    public int StartColumn
    {
        get; set;
    }

    public int EndColumn
    {
        get; set;
    }
}
