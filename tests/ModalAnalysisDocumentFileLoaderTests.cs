/*
 * Checks that the modal analysis file loader reports the "*.mda" pattern with the "Modal Analysis"
 * filter text. It also checks that CanLoad picks files by that extension, ignoring case.
 */
using NorleZo.ApplicationFramework.Documents;
using NorleZo.ApplicationFramework.Shared;
using Xunit;

namespace NorleZo.ArtemiSuite.ModalAnalysis.Tests
{
    public sealed class ModalAnalysisDocumentFileLoaderTests
    {
        /// <summary>
        /// Stub factory: every member returns null except CanOpenFile, which accepts any path.
        /// </summary>
        private sealed class Factory : IDocumentFactory
        {
            public DocumentMetadata Metadata => null;

            public IDocument CreateNew(string documentName) => null;

            public IDocument CreateNew(string documentName, object content) => null;

            public bool CanOpenFile(string filePath) => true;

            public IDocument OpenFile(string filePath) => null;
        }

        [Fact]
        public void LoaderTakesModalAnalysisFilesOnly()
        {
            var loader = new ModalAnalysisDocumentFileLoader(new Factory());

            Assert.Equal("*.mda", loader.StarredExtension);
            Assert.Equal("Modal Analysis", loader.FilterText);
            // An upper-case extension still matches, so the extension comparison ignores case.
            Assert.True(loader.CanLoad("plate.MDA"));
            Assert.False(loader.CanLoad("plate.mpl"));
        }
    }
}
