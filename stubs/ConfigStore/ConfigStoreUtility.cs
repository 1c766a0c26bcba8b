// Stand-in for the IVI Configuration Server's installer of configuration stores (ConfigStoreUtility),
// which is not on this machine. It merges a configuration store file into this machine's master store,
// IviConfigurationStore.xml in the Data folder under the IVI Foundation root that IviPaths reads from the
// registry (SOFTWARE\IVI Foundation\IVI, Driver_Setup_Path; the example's registry.reg points it into
// examples/install/IVI). A missing master store is started empty.
namespace ConfigStoreUtility
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using ZennoVex.Utility;

    /// <summary>
    /// Installs IVI configuration stores into the master store.
    /// </summary>
    public static class ConfigStoreUtility
    {
        /// <summary>
        /// Gets the path of this machine's master configuration store.
        /// </summary>
        public static string MasterStorePath
        {
            get { return Path.Combine(IviPaths.IviStandardRootDir, "Data", "IviConfigurationStore.xml"); }
        }

        /// <summary>
        /// Merges the configuration store file at <paramref name="path"/> into the master store. Each entry
        /// of the store's collections (software modules, published APIs, sessions, ...) is added, or
        /// replaces the master's entry of the same kind and name; the entries' id/idref links are renumbered
        /// to fit the master's.
        /// </summary>
        /// <param name="path">The configuration store file to install.</param>
        public static void InstallConfigurationToDefaultMaster(string path)
        {
            XDocument source = XDocument.Load(path);
            if (source.Root == null || source.Root.Name.LocalName != "IviConfigStore")
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not an IVI configuration store.", path));
            }

            string masterPath = MasterStorePath;
            XDocument master = File.Exists(masterPath)
                ? XDocument.Load(masterPath)
                : new XDocument(new XElement(source.Root.Name, new XElement(source.Root.Name.Namespace + "Name", "IVI Configuration Server")));

            // Entries of the same kind and name take the master's id; all others take fresh ones.
            int nextId = master.Descendants().Select(e => IdNumber((string)e.Attribute("id"))).DefaultIfEmpty(0).Max() + 1;
            var ids = new Dictionary<string, string>();
            foreach (XElement entry in Entries(source.Root))
            {
                XElement existing = master.Root.Element(entry.Parent.Name)?.Elements().FirstOrDefault(e => Key(e) == Key(entry));
                ids[(string)entry.Attribute("id")] = existing != null ? (string)existing.Attribute("id") : null;
            }
            foreach (XAttribute id in source.Descendants().Attributes("id"))
            {
                if (!ids.TryGetValue(id.Value, out string newId) || newId == null)
                {
                    ids[id.Value] = "p" + (nextId++).ToString(CultureInfo.InvariantCulture);
                }
            }
            foreach (XAttribute link in source.Descendants().Attributes().Where(a => a.Name == "id" || a.Name == "idref"))
            {
                if (ids.TryGetValue(link.Value, out string newId))
                {
                    link.Value = newId;
                }
            }

            foreach (XElement entry in Entries(source.Root).ToList())
            {
                XElement collection = master.Root.Element(entry.Parent.Name);
                if (collection == null)
                {
                    collection = new XElement(entry.Parent.Name);
                    master.Root.Add(collection);
                }
                XElement existing = collection.Elements().FirstOrDefault(e => Key(e) == Key(entry));
                if (existing != null)
                {
                    existing.ReplaceWith(new XElement(entry));
                }
                else
                {
                    collection.Add(new XElement(entry));
                }
            }

            Directory.CreateDirectory(Path.GetDirectoryName(masterPath));
            master.Save(masterPath);
        }

        /// <summary>
        /// The entries of a store: the elements with an id in the collections directly under its root.
        /// </summary>
        private static IEnumerable<XElement> Entries(XElement root)
        {
            return root.Elements().SelectMany(c => c.Elements()).Where(e => e.Attribute("id") != null);
        }

        /// <summary>
        /// An entry's kind and name (for published APIs also their type and version).
        /// </summary>
        private static string Key(XElement entry)
        {
            string[] parts = { "Name", "Type", "MajorVersion", "MinorVersion" };
            return entry.Name.LocalName + "|" + string.Join("|", parts.Select(p => (string)entry.Element(entry.Name.Namespace + p)));
        }

        private static int IdNumber(string id)
        {
            return id != null && id.Length > 1 && int.TryParse(id.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out int n) ? n : 0;
        }
    }
}
