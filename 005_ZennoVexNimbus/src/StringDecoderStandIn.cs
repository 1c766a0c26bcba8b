// Stand-in for the class `c` that the code calls on its hidden string literals (c.a(...)); the tree
// does not hold it. The project's rules forbid decoding hidden literals, so this stand-in does not
// decode: each literal is handed back as it is written. Where the code looks something up by such a
// name (primitive type names, regular-expression group names), the lookup finds nothing; the README
// says what that leaves out.
internal static class c
{
    internal static string a(string s)
    {
        return s;
    }
}
