// Stand-in: the code calls c.a(...) on its hidden string literals; the tree holds no class c.
// It hands each literal on to the project's own ShiftedTextInterner (003_Tasks/src, compiled
// into this assembly unchanged), the helper that the rest of the code uses for hidden literals.
internal static class c
{
    internal static string a(string s)
    {
        return ShiftedTextInterner.ShiftCharsAndIntern(s);
    }
}
