/*
 * Checks how file names for documents are built: "name_" plus the key, with the extension moved to
 * the end. Client names are shortened so that the local document path plus the name stays within
 * 260 characters.
 */
using System;
using ValnoVio.DocumentManagerBase;
using Xunit;

namespace Tests.DocumentManagerBaseTests
{
    public class FilenameGeneratorTests
    {
        private static readonly Guid Pk = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");

        [Fact]
        public void NameWithoutExtensionKeepsTheName()
        {
            // A name without a dot gets no extension and no trailing dot.
            Assert.Equal("readme_" + Pk, FilenameGenerator.GenerateClientFilename(Pk, "readme"));
            Assert.Equal("readme_" + Pk, FilenameGenerator.GenerateServerFilename(Pk, "readme"));
        }

        [Fact]
        public void TooLongClientNameIsCutToFitTheLocalPath()
        {
            string name = FilenameGenerator.GenerateClientFilename(Pk, new string('a', 300) + ".pdf");

            Assert.True((LocalStandardDocumentPath.LocalPath + name).Length <= 260);
            // The cut is marked with "~" before the key, and the real extension ".pdf" is kept
            // after the key.
            Assert.EndsWith("a~_" + Pk + ".pdf", name);

            // An early dot and no real extension: the whole name is cut and keeps no extension.
            name = FilenameGenerator.GenerateClientFilename(Pk, "Bericht Nr. " + new string('a', 300));
            Assert.True((LocalStandardDocumentPath.LocalPath + name).Length <= 260);
            Assert.EndsWith("a~_" + Pk, name);
        }
    }
}
