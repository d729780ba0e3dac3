/*
 * Describes, creates and opens modal analysis documents for the application's document framework.
 * Blank documents and documents opened from a file are announced through NewDocumentCreated.
 * Documents built from existing content are returned as they are and are not announced.
 */
using NorleZo.ApplicationFramework.Shared;
using NorleZo.ArtemiSuite.ModalAnalysis.Properties;
using NorleZo.ArtemiSuite.Shared.Module;
using NorleZo.Globalization;
using NorleZo.StaticResources;
using NorleZo.StaticResources.UI;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace NorleZo.ArtemiSuite.ModalAnalysis
{
    [Export(typeof(ModalAnalysisDocumentFactory))]
    public class ModalAnalysisDocumentFactory : MultiDocumentFactory<ModalAnalysisDocumentContent>, IHelpTopicIdProvider
    {
		/// <summary>
		/// Backs NewDocumentCreated; nothing here ever completes it, so subscribers stay attached
		/// for the factory's lifetime.
		/// </summary>
		private readonly Subject<ModalAnalysisDocumentContent> newDocumentCreated = new Subject<ModalAnalysisDocumentContent>();

		protected override DocumentMetadata getMetadata()
		{
			return new DocumentMetadata(
				ModalAnalysis_Module_Strings.ModalAnalysis_FactoryId,
				ModalAnalysis_Module_Strings.ModalAnalysis_DocumentType,
				ModalAnalysis_Module_Strings.ModalAnalysis_Description,
				ImageSources.ModalAnalysis_16, ImageSources.ModalAnalysis_48);
		}

		protected override ModalAnalysisDocumentContent onCreateNew(string newDocumentName)
		{
			// The arguments follow the order the workbook persister uses: name, no file path, no
			// storage context, not restored as new, not dirty.
			var document = new ModalAnalysisDocumentContent(newDocumentName, null, null, false, false);
			newDocumentCreated.OnNext(document);
			return document;
		}

		public override bool CanCreateFrom(object content)
		{
			return content is ModalAnalysisDocumentContent;
		}

		protected override ModalAnalysisDocumentContent onCreateNew(string newDocumentName, object content)
		{
			// Content of another type goes to the base class. Matching content becomes the
			// document itself: newDocumentName is ignored and nothing is announced.
			if (!(content is ModalAnalysisDocumentContent document))
			{
				return base.onCreateNew(newDocumentName, content);
			}
			return document;
		}

		public override bool CanOpenFile(string filePath)
		{
			return File.Exists(filePath) && filePath.IsValidFile(FileTypes.ModalAnalysis);
		}

		protected override ModalAnalysisDocumentContent onOpenFile(string filePath)
		{
			// The document is named after the file name including its extension, and it keeps the
			// full path.
			var document = new ModalAnalysisDocumentContent(Path.GetFileName(filePath), filePath, null, false, false);
			newDocumentCreated.OnNext(document);
			return document;
		}

        public HelpTopic HelpTopicId => HelpTopic.ArtemiSuite_ModalAnalysis;

        public IObservable<ModalAnalysisDocumentContent> NewDocumentCreated => newDocumentCreated.AsObservable();
    }
}
