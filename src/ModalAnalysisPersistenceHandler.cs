/*
 * Saves a modal analysis project to disk and reports persistence state for its document. Dirty
 * tracking is delegated to the undo service, while the file path is held here and announced
 * through FilePathChanged. Save falls back to the save dialog when no path is known. Every write
 * goes through one routine that raises Saving before the write and Saved after it.
 */
using NorleZo.ApplicationFramework.Undo;
using NorleZo.ArtemiSuite.ModalAnalysis.Properties;
using NorleZo.ModalAnalysis;
using NorleZo.StaticResources;
using NorleZo.UI.Framework.Dialog;
using log4net;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace NorleZo.ArtemiSuite.ModalAnalysis
{
    public sealed class ModalAnalysisPersistenceHandler : IPersistenceHandler
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModalAnalysisPersistenceHandler));

		private readonly Func<string> getContentName;
		private readonly ModalAnalysisManager modalAnalysisManager;
		private readonly IUndoService undoService;

        private readonly Subject<Unit> saving = new Subject<Unit>();
        private readonly Subject<Unit> saved = new Subject<Unit>();
        private readonly Subject<string> filePathChanged = new Subject<string>();

		private string filePath;

		public ModalAnalysisPersistenceHandler(ModalAnalysisManager modalAnalysisManager, IUndoService undoService, string filePath, Func<string> getContentName)
		{
			this.modalAnalysisManager = modalAnalysisManager;
			this.undoService = undoService;
			this.filePath = filePath;
			this.getContentName = getContentName;
		}

		public IObservable<Unit> Saving => saving.AsObservable();

		public IObservable<Unit> Saved => saved.AsObservable();

		public IObservable<string> FilePathChanged => filePathChanged.AsObservable();

		public IObservable<bool> DirtyStateChanged => undoService.DirtyStateChanged;

		public string ContentName => getContentName.Invoke();

		/// <summary>
		/// A null path and an empty path both count as no file, and an empty path is what ClearFile
		/// leaves behind.
		/// </summary>
		public bool HasFile => !string.IsNullOrEmpty(filePath);

		public bool IsDirty
		{
			get => undoService.IsDirty;
			private set
			{
				if (value)
				{
					undoService.SetDirty();
				}
				else
				{
					undoService.Reset();
				}
			}
		}

		public string FilePath
		{
			get => filePath;
			private set
			{
				filePath = value;
				filePathChanged.OnNext(value);
			}
		}

		public bool Save()
		{
			if (!HasFile)
			{
				return SaveAs();
			}

			return internalSaveToFile(filePath);
		}

		public bool SaveAs()
		{
			var selectedFilePath = DialogService.ShowSaveFileDialog(
				ModalAnalysis_Module_Strings.Title_SaveDialog,
				FileTypes.ModalAnalysis.Filter,
				null,
				ContentName,
				FileTypes.ModalAnalysis.Extension);

			// An empty or null selection returns false without writing and without raising Saving
			// or Saved.
			return !string.IsNullOrEmpty(selectedFilePath) && internalSaveToFile(selectedFilePath);
		}

		public bool SaveAs(string filePathWithoutExtension)
		{
			return internalSaveToFile(filePathWithoutExtension + FileTypes.ModalAnalysis.Extension);
		}

		public void ClearFile(bool shouldBeDirty)
		{
			// The field is set directly, so FilePathChanged is not raised here.
			filePath = string.Empty;
			IsDirty = shouldBeDirty;
		}

		private bool internalSaveToFile(string targetFilePath)
		{
			try
			{
				// Saved is raised in finally, so it follows Saving on success, on a failed TrySave
				// and on an exception alike. Only the return value tells whether the write worked.
				saving.OnNext(Unit.Default);
				if (!ModalAnalysisSerializer.TrySave(modalAnalysisManager, targetFilePath, new NorleZo.Xml.FileStorageContext(targetFilePath), null))
				{
					return false;
				}
				// Path and dirty state change only after TrySave succeeds. The setter raises
				// FilePathChanged with the new path, and clearing IsDirty calls Reset on the undo
				// service.
				FilePath = targetFilePath;
				IsDirty = false;
				return true;
			}
			catch (Exception ex)
			{
				logger.Error("Saving Modal Analysis Project '" + targetFilePath + "' failed", ex);
				return false;
			}
			finally
			{
				saved.OnNext(Unit.Default);
			}
		}
	}
}
