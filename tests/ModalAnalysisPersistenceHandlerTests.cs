/*
 * Tests the persistence handler that saves a modal analysis manager to a project file, tracks its
 * path and mirrors the undo service's dirty state. Each test gets a fresh temporary folder,
 * manager and undo service. A full save is checked by reading the file back through
 * ModalAnalysisSerializer and comparing the page format, contents layout, library path and
 * measurement files. Other tests cover a failed save, a save with no path that goes through the
 * save dialog, and ClearFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.ModalAnalysis;
using NorleZo.Presentation;
using NorleZo.StructuralAnalysis.Common;
using NorleZo.UI.Framework.Dialog;
using Xunit;

namespace NorleZo.ArtemiSuite.ModalAnalysis.Tests
{
    public sealed class ModalAnalysisPersistenceHandlerTests : IDisposable
    {
        /// <summary>
        /// A new GUID folder for each test instance keeps the files of separate tests apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly ModalAnalysisManager manager = new ModalAnalysisManager();
        /// <summary>
        /// The handler shares this undo service, so SetDirty in a test is what handler.IsDirty
        /// reports, and a successful save clears it.
        /// </summary>
        private readonly ExtendedUndoService undoService = new ExtendedUndoService(new UndoService());

        public ModalAnalysisPersistenceHandlerTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            // Resets the static dialog answer, which one test replaces, to a cancelling dialog
            // before the folder is deleted.
            DialogService.AnswerSaveFileDialog = title => null;
            Directory.Delete(this.folder, true);
        }

        /// <summary>
        /// A null filePath gives a handler with no file, as for a new document.
        /// </summary>
        private ModalAnalysisPersistenceHandler createHandler(string filePath)
        {
            // As the document builds it: manager, undo service, path and a name getter.
            return new ModalAnalysisPersistenceHandler(this.manager, this.undoService, filePath, () => "Plate");
        }

        [Fact]
        public void SaveWritesTheProjectThatLoadsBackAndLeavesTheDocumentClean()
        {
            var library = Path.Combine(this.folder, "plate.mpl");
            // The library file has to exist because the reload asserts IsMeasPointLibraryValid; an
            // empty file is all this test writes.
            File.WriteAllText(library, string.Empty);
            this.manager.PageFormat = new PageFormat(800, 600, 10, 20, 30, 40);
            this.manager.ContentsManager.ContentsConfig.HorizontalCount = 2;
            this.manager.ContentsManager.ContentsConfig.VerticalCount = 3;
            this.manager.ContentsManager.ContentsConfig.IsEditing = true;
            this.manager.RawDataValidator.MeasPointLibraryPath = library;
            this.manager.RawDataValidator.ReplaceChannels(new[] { "a.hdf", "b.hdf" });
            this.undoService.SetDirty();
            // The handler starts without a path, so a successful SaveAs sets the first one and
            // FilePathChanged fires exactly once.
            var handler = this.createHandler(null);
            var paths = new List<string>();
            handler.FilePathChanged.Subscribe(paths.Add);
            // The target has no extension; the assertions expect the handler to append ".mda".
            var target = Path.Combine(this.folder, "plate");

            Assert.True(handler.SaveAs(target));

            Assert.Equal(new[] { target + ".mda" }, paths);
            Assert.Equal(target + ".mda", handler.FilePath);
            Assert.False(handler.IsDirty);
            // The file is read back through the serializer, and each value set above is compared
            // against the loaded result.
            Assert.True(ModalAnalysisSerializer.TryLoad(null, target + ".mda", out var loaded));
            Assert.Equal(new PageFormat(800, 600, 10, 20, 30, 40), loaded.PageFormat);
            Assert.Equal(2, loaded.ContentsManager.ContentsConfig.HorizontalCount);
            Assert.Equal(3, loaded.ContentsManager.ContentsConfig.VerticalCount);
            Assert.True(loaded.ContentsManager.ContentsConfig.IsEditing);
            Assert.Equal(library, loaded.RawDataValidator.MeasPointLibraryPath);
            Assert.True(loaded.RawDataValidator.IsMeasPointLibraryValid);
            // Measurement files come back in the order they were given: a.hdf, then b.hdf.
            Assert.Equal(new[] { "a.hdf", "b.hdf" }, loaded.RawDataValidator.MeasurementFiles.ConvertAll(f => f.FilePath));
        }

        [Fact]
        public void FailedSaveKeepsPathAndDirtyStateAndStillRaisesSaved()
        {
            // The old path need not exist; it only has to survive the failed save.
            var oldPath = Path.Combine(this.folder, "old.mda");
            var handler = this.createHandler(oldPath);
            this.undoService.SetDirty();
            var events = new List<string>();
            handler.Saving.Subscribe(_ => events.Add("Saving"));
            handler.Saved.Subscribe(_ => events.Add("Saved"));
            handler.FilePathChanged.Subscribe(p => events.Add("FilePathChanged"));

            // The "missing" subfolder is never created, so the write fails and SaveAs returns
            // false.
            Assert.False(handler.SaveAs(Path.Combine(this.folder, "missing", "new")));

            // Saved follows Saving even when the save fails, while FilePathChanged is not raised.
            Assert.Equal(new[] { "Saving", "Saved" }, events);
            Assert.Equal(oldPath, handler.FilePath);
            Assert.True(handler.IsDirty);
        }

        [Fact]
        public void SaveWithoutFileAsksTheSaveDialogAndACancelWritesNothing()
        {
            var titles = new List<string>();
            // Returning null cancels the dialog; the title is recorded to prove the dialog was
            // asked.
            DialogService.AnswerSaveFileDialog = title =>
            {
                titles.Add(title);
                return null;
            };
            var handler = this.createHandler(null);

            Assert.False(handler.Save());

            Assert.Equal(new[] { "Save Modal Animation As" }, titles);
            Assert.False(handler.HasFile);
            // An empty folder confirms that the cancel wrote no file.
            Assert.Empty(Directory.GetFiles(this.folder));
        }

        [Fact]
        public void ClearFileDropsThePathSilentlyAndSetsTheGivenDirtyState()
        {
            var handler = this.createHandler(Path.Combine(this.folder, "plate.mda"));
            var paths = new List<string>();
            handler.FilePathChanged.Subscribe(paths.Add);

            // The argument sets IsDirty directly, in both directions, and dropping the path raises
            // no FilePathChanged.
            handler.ClearFile(true);
            Assert.False(handler.HasFile);
            Assert.True(handler.IsDirty);

            handler.ClearFile(false);
            Assert.False(handler.IsDirty);
            Assert.Empty(paths);
        }
    }
}
