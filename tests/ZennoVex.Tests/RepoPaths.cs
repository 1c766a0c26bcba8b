namespace ZennoVex.Tests
{
    using System;
    using System.IO;

    /// <summary>Locates the checkout that the tests run in.</summary>
    internal static class RepoPaths
    {
        public static string Root
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "ZennoVex.sln")))
                {
                    dir = dir.Parent;
                }
                return dir.FullName;
            }
        }

        public static string Examples
        {
            get { return Path.Combine(Root, "examples"); }
        }
    }
}
