/*
 * Rewrites a compiled assembly with Microsoft CCI and writes the result into an intermediate
 * directory, carrying its PDB along when one exists. Execute loads every resolved reference into a
 * DefaultHost, opens the input's PDB if found, and asks an AttributeInjectingRewriter whether the
 * assembly already carries its driver attribute. If not, a MemberAttributeCollector walks the
 * assembly to gather member attribute names, which drive the rewrite; otherwise only a warning is
 * logged. Any exception is logged and yields false.
 */
using System;
using System.IO;
using Microsoft.Build.Framework;
using Microsoft.Cci;
using Microsoft.Cci.PeReader;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.Build.Tasks
{
    public class WeaveDriver : NimbusBuildTask
    {
        [Required]
        public string InputAssemblyPath { get; set; }

        [Required]
        public string IntermediateOutputDirectory { get; set; }

        [Required]
        public ITaskItem[] ResolvedReferences { get; set; }

        public override bool Execute()
        {
            try
            {
                Log.LogMessage(string.Format("Weaving {0}", InputAssemblyPath));

                // A trailing separator is removed before the existence check, so "obj\Debug\"
                // becomes "obj\Debug".
                var outputDirectory = IntermediateOutputDirectory.TrimEnd(Path.DirectorySeparatorChar);
                if (!Directory.Exists(outputDirectory))
                {
                    Directory.CreateDirectory(outputDirectory);
                }

                using (var host = new DefaultHost())
                {
                    PdbReader pdbReader = null;
                    foreach (var item in ResolvedReferences)
                    {
                        // Each reference item is loaded into the same host that the rewriter and
                        // the PE writer later use.
                        host.LoadUnitFrom(item.ItemSpec);
                    }

                    var pdbFile = Path.ChangeExtension(InputAssemblyPath, "pdb");

                    if (File.Exists(pdbFile))
                    {
                        using (var pdbStream = File.OpenRead(pdbFile))
                        {
                            // The file stream is disposed right after the reader is built; from
                            // here on the symbols are reached only through pdbReader.
                            pdbReader = new PdbReader(pdbStream, host);
                        }
                    }

                    // pdbReader is still null when no PDB sits next to the input; a using
                    // statement on null simply skips disposal.
                    using (pdbReader)
                    {
                        var driver = new AttributeInjectingRewriter(host, InputAssemblyPath, pdbReader, Log);
                        if (!driver.HasAssemblyDriverAttribute())
                        {
                            var collector = new MemberAttributeCollector(driver);
                            collector.Traverse(driver.CciDriverAssembly);
                            var assembly = driver.RewriteAssemblyWithCache(collector.MemberAttributeNames);

                            // The rewritten assembly keeps the input's file name but lands in the
                            // output directory, and its PDB is written beside it under the input
                            // PDB's file name.
                            using (var fileStream = File.Create(Path.Combine(outputDirectory, Path.GetFileName(InputAssemblyPath))))
                            {
                                if (pdbReader != null)
                                {
                                    using (var sw = new PdbWriter(Path.Combine(outputDirectory, Path.GetFileName(pdbFile)), pdbReader, false))
                                    {
                                        var scopeProvider = new Microsoft.Cci.ILGenerator.LocalScopeProvider(pdbReader);
                                        PeWriter.WritePeToStream(assembly, host, fileStream, pdbReader, scopeProvider, sw);
                                    }
                                }
                                else
                                {
                                    PeWriter.WritePeToStream(assembly, host, fileStream);
                                }
                            }
                        }
                        else
                        {
                            Log.LogWarning("The assembly '{0}' is already woven. No IL rewriting has been performed.", InputAssemblyPath);
                        }
                    }
                }
                
                return true;
            }
            catch (Exception ex)
            {
                Log.LogErrorFromException(ex);
                return false;
            }
        }

    }
}
