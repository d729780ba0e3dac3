/*
 * Saves and restores modal analysis documents as part of a workbook, either as an include written
 * into the workbook's files or as a reference to the project's own file. Each persist call stores
 * a small versioned memento with the document name, a restore-as-new flag and the dirty flag. The
 * matching restore call reads it back into a new ModalAnalysisDocumentContent. Every method that
 * takes a document throws InvalidOperationException for any other document type.
 */
using NorleZo.ArtemiSuite.ModalAnalysis.Properties;
using NorleZo.Xml;
using NorleZo.StaticResources;
using NorleZo.StaticResources.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NorleZo.StructuralAnalysis.Common;
using NorleZo.ModalAnalysis;
using NorleZo.ModalAnalysis.RawData;

namespace NorleZo.ArtemiSuite.ModalAnalysis
{
    public sealed class ModalAnalysisWorkbookDocumentPersister : IWorkbookDocumentPersister
	{
		/// <summary>
		/// Written into every memento. On restore, a memento with a higher version is refused by
		/// returning null.
		/// </summary>
		public static readonly int CurrentVersion = 1;

		public string Id => ModalAnalysis_Module_Strings.ModalAnalysis_FactoryId;

		public IEnumerable<AvailableInclude> GetAvailableIncludes(IDocument document)
		{
			if (!(document is ModalAnalysisDocumentContent documentContent))
			{
				throw new InvalidOperationException("ModalAnalysisWorkbookDocumentPersister must only be used with documents of type ModalAnalysisDocumentContent!");
			}

			var projectConfig = documentContent.ModalAnalysisManager;
			// A project with a live connection offers no include files at all.
			if (projectConfig.LiveConnectionConfig.HasLiveConnectionToProject)
            {
				return Enumerable.Empty<AvailableInclude>();
            }
			var availableIncludes = new List<AvailableInclude>();

			var measPointLibFilePath = projectConfig.RawDataValidator.MeasPointLibraryPath;
			if (measPointLibFilePath != null)
			{
				availableIncludes.Add(new AvailableInclude("MeasPointLibraryPath", new IncludeName(Path.GetFileName(measPointLibFilePath)), measPointLibFilePath, ImageSources.MeasurementPointLibrary_16, false));
			}

			// Ids are numbered by post-increment in enumeration order, so two measurement files
			// become MeasurementFile0 and MeasurementFile1. The library include, if present, keeps
			// its fixed id.
			int i = 0;
            projectConfig.RawDataValidator.MeasurementFiles.Select(f => f.FilePath).ForEach(path =>
			{
				availableIncludes.Add(new AvailableInclude($"MeasurementFile{i++}", new IncludeName(Path.GetFileName(path)), path, ImageSources.HdfRecording_16, false));
			});

			return availableIncludes;
		}

		public IEnumerable<WorkbookDocumentPersistenceMode> GetAvailablePersistenceModes(IDocument document)
		{
			if (!(document is ModalAnalysisDocumentContent documentContent))
			{
				throw new InvalidOperationException("ModalAnalysisWorkbookDocumentPersister must only be used with documents of type ModalAnalysisDocumentContent!");
			}

			// A reference needs a file on disk, so an unsaved document can only be included. A
			// saved one may be included too, unless it has a live connection.
			if (documentContent.PersistenceHandler.HasFile)
			{
				return documentContent.ModalAnalysisManager.LiveConnectionConfig.HasLiveConnectionToProject
					? new[] { WorkbookDocumentPersistenceMode.AsReference }
					: new[] { WorkbookDocumentPersistenceMode.AsReference, WorkbookDocumentPersistenceMode.AsInclude };
			}
			else
			{
				return new[] { WorkbookDocumentPersistenceMode.AsInclude };
			}
		}

		public PersistenceInfo PersistAsInclude(
			IDocument document,
			IWorkbookDocumentContext documentContext,
			IEnumerable<RealizedInclude> realizedIncludes)
		{
			if (!(document is ModalAnalysisDocumentContent documentContent))
			{
				throw new InvalidOperationException("ModalAnalysisWorkbookDocumentPersister must only be used with documents of type ModalAnalysisDocumentContent!");
			}

			var documentName = documentContent.DocumentName;
			// A name such as Beam gets the modal analysis extension appended, while a name already
			// ending with it is used unchanged, so the extension is never doubled.
			var fileName = documentName.EndsWith(FileTypes.ModalAnalysis.Extension) ? documentName : documentName + FileTypes.ModalAnalysis.Extension;
			var filePath = documentContext.GetFilePath(fileName);

			// Each realized include pairs its original id and path with its NewPath for the
			// serializer.
			var includes = realizedIncludes.Select(r => new Include(r.Include.Id, r.Include.Path, r.NewPath)).ToList();
			// A failed write gives no persistence info, so the workbook never points at a missing
			// or partial file.
			if (!ModalAnalysisSerializer.TrySave(documentContent.ModalAnalysisManager, filePath, new FileStorageContext(filePath, documentContext.WorkbookContext), includes))
			{
				throw new IOException("Saving Modal Analysis Project '" + filePath + "' failed");
			}

			var memento = new XElement("WorkbookMemento");
			memento.AddVersionAttribute(CurrentVersion);
			memento.AddStringToElement("DocumentName", document.DocumentName, false);
			// RestoreAsNew records that the document had no file of its own, even though the
			// included copy now has a path.
			memento.AddBoolToElement("RestoreAsNew", !documentContent.PersistenceHandler.HasFile);
			memento.AddBoolToElement("IsDirty", documentContent.PersistenceHandler.IsDirty);

			return new PersistenceInfo(filePath, memento);
		}

		public PersistenceInfo PersistAsReference(IDocument document)
		{
			if (!(document is ModalAnalysisDocumentContent documentContent))
			{
				throw new InvalidOperationException("ModalAnalysisWorkbookDocumentPersister must only be used with documents of type ModalAnalysisDocumentContent!");
			}

			var memento = new XElement("WorkbookMemento");
			memento.AddVersionAttribute(CurrentVersion);
			memento.AddStringToElement("DocumentName", document.DocumentName, false);
			memento.AddBoolToElement("RestoreAsNew", !documentContent.PersistenceHandler.HasFile);
			memento.AddBoolToElement("IsDirty", documentContent.PersistenceHandler.IsDirty);

			// The reference is the handler's current file path; for a document without a file,
			// that path is null or empty.
			return new PersistenceInfo(documentContent.PersistenceHandler.FilePath, memento);
		}

		public IDocument RestoreFromInclude(PersistenceInfo info, IWorkbookDocumentContext documentContext)
		{
			int version = info.Memento.GetVersionAttribute();
			if (version > CurrentVersion)
			{
				return null;
			}

			// Single throws unless exactly one path was stored.
			var filePath = info.Paths.Single();
			var documentName = info.Memento.GetStringFromElement("DocumentName");
			var restoreAsNew = info.Memento.GetBoolFromElement("RestoreAsNew");
			var isDirty = info.Memento.GetBoolFromElement("IsDirty");

			// The document gets a storage context built with the workbook context;
			// RestoreFromReference passes null here instead.
			return new ModalAnalysisDocumentContent(documentName, filePath, new FileStorageContext(filePath, documentContext.WorkbookContext), restoreAsNew, isDirty);
		}

		public IDocument RestoreFromReference(PersistenceInfo info)
		{
			int version = info.Memento.GetVersionAttribute();
			if (version > CurrentVersion)
			{
				return null;
			}

			var filePath = info.Paths.Single();
			var documentName = info.Memento.GetStringFromElement("DocumentName");
			var restoreAsNew = info.Memento.GetBoolFromElement("RestoreAsNew");
			var isDirty = info.Memento.GetBoolFromElement("IsDirty");

			return new ModalAnalysisDocumentContent(documentName, filePath, null, restoreAsNew, isDirty);
		}
	}
}
