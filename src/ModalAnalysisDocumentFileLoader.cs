/*
 * Lets the file-load manager open modal analysis files by handing the factory, the dialog filter
 * text and the starred extension to the base loader.
 */
using NorleZo.ApplicationFramework.Documents;
using NorleZo.ArtemiSuite.Shared.Module;
using NorleZo.StaticResources;

namespace NorleZo.ArtemiSuite.ModalAnalysis
{
    internal sealed class ModalAnalysisDocumentFileLoader : DocumentFileLoader
    {
		public ModalAnalysisDocumentFileLoader(IDocumentFactory documentFactory) 
			: base(documentFactory, FileTypes.ModalAnalysis.FilterText, FileTypes.ModalAnalysis.StarredExtension)
		{
		}
	}
}
