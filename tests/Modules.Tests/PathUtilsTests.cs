/*
 * Checks three path helpers with fixed inputs: the common base folder of several file paths, the
 * conversion of an FTP path to a backslash file path, and matching a file's extension against a
 * list.
 */
using System.IO;
using Xunit;

namespace OBREZA.JobServer.Modules.Tests
{
    /// <summary>
    /// The path rules of the modules' file and FTP helpers.
    /// </summary>
    public class PathUtilsTests
    {
        /// <summary>
        /// Built from the temp folder, so the expected base uses the platform's own separators.
        /// </summary>
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "in");

        [Fact]
        public void CommonBasePathOfSiblingFoldersIsTheirParent()
        {
            Assert.Equal(Root, FtpUtils.GetCommonBasePath(new[] { Path.Combine(Root, "a", "1.pdf"), Path.Combine(Root, "b", "2.pdf") }));
            Assert.Equal(Root, FtpUtils.GetCommonBasePath(new[] { Path.Combine(Root, "a", "1.pdf"), Path.Combine(Root, "bb", "2.pdf") }));
            // A file directly in Root and one a folder deeper still give Root, so the result is a
            // folder and never a file's path.
            Assert.Equal(Root, FtpUtils.GetCommonBasePath(new[] { Path.Combine(Root, "a", "1.pdf"), Path.Combine(Root, "2.pdf") }));
        }

        [Fact]
        public void FtpPathKeepsDoubleUnderscoresAndDropsDoubleSlashes()
        {
            // The result uses backslashes whatever the platform, and a double underscore stays as
            // it is.
            Assert.Equal(@"\in\my__report.pdf", FtpUtils.FtpPathToFilePath("/in/my__report.pdf"));
            // The empty segment between the two slashes disappears instead of giving a doubled
            // backslash.
            Assert.Equal(@"\in\report.pdf", FtpUtils.FtpPathToFilePath("/in//report.pdf"));
        }

        [Fact]
        public void ExtensionsMatchWithOrWithoutTheirDot()
        {
            // The match ignores case and accepts list entries without a dot.
            Assert.True(FileUtils.MatchingExtension("/in/Report.PDF", new[] { "txt", "pdf" }));
            Assert.True(FileUtils.MatchingExtension("/in/Report.pdf", new[] { ".pdf" }));
            // "df" is only the tail of "pdf", and a partial extension does not match.
            Assert.False(FileUtils.MatchingExtension("/in/Report.pdf", new[] { "df" }));
        }
    }
}
