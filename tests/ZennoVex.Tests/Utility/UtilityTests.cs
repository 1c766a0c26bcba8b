namespace ZennoVex.Tests.Utility
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using Xunit;
    using ZennoVex.Utility;

    public class UtilityTests
    {
        [Fact]
        public void InstallDirComesFromTheRegistryKeysShippedWithTheExample()
        {
            Assert.Equal(
                Path.GetFullPath(Path.Combine(RepoPaths.Examples, "install")),
                Path.GetFullPath(NimbusPaths.InstallDir));
        }

        [Fact]
        public void MalformedTypeNameIsRefusedWithTheParserMessage()
        {
            string expected = new ResourceManager("ZennoVex.Utility.ClrTypeReferenceParserErrors", typeof(ClrTypeReference).Assembly).GetString("ParserErrorMessage");

            Assert.False(ClrTypeReference.TryParse("System..Int32]", out ClrTypeReference type, out string message));
            Assert.Null(type);
            Assert.Equal(expected, message);
        }

        [Fact]
        public void GenericTypeNameIsParsedIntoItsParts()
        {
            Assert.True(ClrTypeReference.TryParse("System.Collections.Generic.Dictionary`2[[System.String, mscorlib],System.Int32]", out ClrTypeReference type));
            Assert.Equal("Dictionary", type.BaseName);
            Assert.Equal("System.Collections.Generic", type.Namespace);
            Assert.Equal(new[] { "System.String", "System.Int32" }, type.GenericArguments.Select(a => a.NamespaceQualifiedName));
            Assert.Equal("mscorlib", type.GenericArguments[0].AssemblyName.Name);
        }

        [Fact]
        public void PublicKeyTokenIsComputedFromTheKeyPairFile()
        {
            // The token that the C# compiler gives an assembly signed with this key.
            Assert.Equal("1735B7FD96AE5A84", KeyUtility.CreateTokenStringFromPrivateKeyFile(Path.Combine(RepoPaths.Examples, "Example.snk")));
        }

        [Fact]
        public void ExceptionEntriesKeepTheirCategoryMessageAndLocation()
        {
            var log = new MSBuildTaskLog();
            log.LogWarningFromException(new InvalidOperationException("first"));
            log.LogErrorFromException(new InvalidOperationException("second"), null, "E1", null, new SourceLocation { SourceFile = "a.xml" }, "Reading {0} failed.", "a.xml");
            var text = new StringWriter();
            log.FlushTo(new System.Xml.XmlTextWriter(text));

            var entries = System.Xml.Linq.XElement.Parse(text.ToString()).Elements("entry").ToList();
            Assert.Equal(new[] { "Warnings", "Errors" }, entries.Select(e => (string)e.Attribute("category")));
            Assert.Equal("Reading a.xml failed.", (string)entries[1].Element("message"));
            Assert.Equal("a.xml", (string)entries[1].Element("sourceFile"));
            Assert.Equal("second", (string)entries[1].Element("exception").Element("message"));
        }
    }
}
