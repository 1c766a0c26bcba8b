// Stand-in for the Windows registry (Microsoft.Win32.Registry, RegistryKey, RegistryHive, RegistryView).
// .NET on Linux has no registry, so the project's own registry reads run against this file-backed
// replacement instead. Keys and values come from a text file in the Windows .reg format: the file
// named by the ZENNOVEX_REGISTRY_FILE environment variable, else registry.reg beside this assembly
// (the build writes it there from examples/registry.reg). Only the members the project calls are here.
namespace Microsoft.Win32
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    public enum RegistryHive
    {
        ClassesRoot = unchecked((int)0x80000000),
        CurrentUser = unchecked((int)0x80000001),
        LocalMachine = unchecked((int)0x80000002),
        Users = unchecked((int)0x80000003),
        PerformanceData = unchecked((int)0x80000004),
        CurrentConfig = unchecked((int)0x80000005),
    }

    public enum RegistryView
    {
        Default = 0,
        Registry64 = 0x100,
        Registry32 = 0x200,
    }

    public static class Registry
    {
        // MSBuild turns the backslashes of the written file's key paths into slashes: both separate keys.
        internal static readonly char[] Separators = { '\\', '/' };

        private static readonly object Sync = new object();
        private static Dictionary<string, Node> roots;

        public static RegistryKey ClassesRoot { get { return RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Default); } }
        public static RegistryKey CurrentUser { get { return RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default); } }
        public static RegistryKey LocalMachine { get { return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default); } }
        public static RegistryKey Users { get { return RegistryKey.OpenBaseKey(RegistryHive.Users, RegistryView.Default); } }
        public static RegistryKey CurrentConfig { get { return RegistryKey.OpenBaseKey(RegistryHive.CurrentConfig, RegistryView.Default); } }

        /// <summary>The file the keys are read from.</summary>
        public static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("ZENNOVEX_REGISTRY_FILE");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetDirectoryName(typeof(Registry).Assembly.Location) ?? ".", "registry.reg");
                }
                return path;
            }
        }

        internal static Node Root(RegistryHive hive)
        {
            lock (Sync)
            {
                if (roots == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    roots = Load(loadedFrom);
                }
                string name = HiveName(hive);
                if (!roots.TryGetValue(name, out Node node))
                {
                    node = new Node(name);
                    roots.Add(name, node);
                }
                return node;
            }
        }

        private static string loadedFrom;

        internal static string HiveName(RegistryHive hive)
        {
            switch (hive)
            {
                case RegistryHive.ClassesRoot: return "HKEY_CLASSES_ROOT";
                case RegistryHive.CurrentUser: return "HKEY_CURRENT_USER";
                case RegistryHive.LocalMachine: return "HKEY_LOCAL_MACHINE";
                case RegistryHive.Users: return "HKEY_USERS";
                case RegistryHive.CurrentConfig: return "HKEY_CURRENT_CONFIG";
                default: return "HKEY_PERFORMANCE_DATA";
            }
        }

        private static Dictionary<string, Node> Load(string path)
        {
            var result = new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(path))
            {
                return result;
            }
            Node current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";", StringComparison.Ordinal) || line.StartsWith("Windows Registry Editor", StringComparison.Ordinal))
                {
                    continue;
                }
                if (line.StartsWith("[", StringComparison.Ordinal) && line.EndsWith("]", StringComparison.Ordinal))
                {
                    string[] parts = line.Substring(1, line.Length - 2).Split(Separators);
                    if (!result.TryGetValue(parts[0], out current))
                    {
                        current = new Node(parts[0]);
                        result.Add(parts[0], current);
                    }
                    foreach (string part in parts.Skip(1))
                    {
                        current = current.Child(part, true);
                    }
                    continue;
                }
                int eq = FindAssignment(line);
                if (current == null || eq < 0)
                {
                    continue;
                }
                string name = line.Substring(0, eq).Trim();
                name = name == "@" ? string.Empty : Unquote(name);
                current.Values[name] = ParseValue(line.Substring(eq + 1).Trim());
            }
            return result;
        }

        private static int FindAssignment(string line)
        {
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '\\' && quoted)
                {
                    i++;
                }
                else if (line[i] == '"')
                {
                    quoted = !quoted;
                }
                else if (line[i] == '=' && !quoted)
                {
                    return i;
                }
            }
            return -1;
        }

        private static object ParseValue(string text)
        {
            if (text.StartsWith("dword:", StringComparison.OrdinalIgnoreCase))
            {
                return unchecked((int)Convert.ToUInt32(text.Substring(6), 16));
            }
            return Unquote(text);
        }

        private static string Unquote(string text)
        {
            if (text.Length < 2 || text[0] != '"' || text[text.Length - 1] != '"')
            {
                return text;
            }
            var sb = new StringBuilder();
            for (int i = 1; i < text.Length - 1; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length - 1)
                {
                    i++;
                }
                sb.Append(text[i]);
            }
            return sb.ToString();
        }

        internal sealed class Node
        {
            public Node(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public Dictionary<string, Node> Children { get; } = new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase);

            public Dictionary<string, object> Values { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            public Node Child(string name, bool create)
            {
                if (!Children.TryGetValue(name, out Node child) && create)
                {
                    child = new Node(name);
                    Children.Add(name, child);
                }
                return child;
            }
        }
    }

    public sealed class RegistryKey : IDisposable
    {
        private readonly Registry.Node node;

        private RegistryKey(string name, Registry.Node node)
        {
            Name = name;
            this.node = node;
        }

        public string Name { get; }

        public static RegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view)
        {
            return new RegistryKey(Registry.HiveName(hKey), Registry.Root(hKey));
        }

        public RegistryKey OpenSubKey(string name)
        {
            return OpenSubKey(name, false);
        }

        public RegistryKey OpenSubKey(string name, bool writable)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            Registry.Node current = node;
            foreach (string part in name.Split(Registry.Separators, StringSplitOptions.RemoveEmptyEntries))
            {
                current = current.Child(part, false);
                if (current == null)
                {
                    return null;
                }
            }
            return new RegistryKey(Name + "\\" + name.Trim('\\'), current);
        }

        public object GetValue(string name)
        {
            return GetValue(name, null);
        }

        public object GetValue(string name, object defaultValue)
        {
            return node.Values.TryGetValue(name ?? string.Empty, out object value) ? value : defaultValue;
        }

        public string[] GetSubKeyNames()
        {
            return node.Children.Values.Select(c => c.Name).ToArray();
        }

        public void Dispose()
        {
        }
    }
}
