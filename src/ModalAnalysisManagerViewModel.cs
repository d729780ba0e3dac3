/*
 * Coordinates the modal-analysis manager screen. It builds the contents, initial source-selection
 * and channel-selection child view models, and it combines several manager observables into one
 * flag that says whether values can be shown. Busy state lives in a BehaviorSubject that starts
 * true. Connection changes, reloads and video exports set it, and while it is true the undo
 * service ignores actions. If the initial selection is already valid, the view model connects at
 * once; otherwise it waits until the document has loaded and raw data has finished loading, then
 * shows a modal source-selection dialog that cannot be closed or cancelled. While connected, a new
 * selection object is built for each distinct selected file and announced through
 * SelectionChanged.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using NorleZo.ApplicationFramework;
using NorleZo.ArtemiSuite.ModalAnalysis.Properties;
using NorleZo.BaseTypes;
using NorleZo.DataBinding;
using NorleZo.Globalization;
using NorleZo.MeasuringSetup.Sensors;
using NorleZo.ModalAnalysis;
using NorleZo.Presentation;
using NorleZo.StructuralAnalysis.Common;
using NorleZo.ThreeDModel;
using NorleZo.UI.Framework.Dialog;
using NorleZo.UI.Framework.Infrastructure;
using log4net;

namespace NorleZo.ArtemiSuite.ModalAnalysis
{
    public sealed class ModalAnalysisManagerViewModel : ViewModelBase, IObservable
    {
        /// <summary>
        /// Busy state behind ShowBusyOverlay. It starts true so the overlay stays visible until a
        /// connection clears it, and its negation is passed to each ModalAnalysisSelection.
        /// </summary>
        private readonly BehaviorSubject<bool> isBusySubject;
        /// <summary>
        /// Handed to InitialSelectionViewModel as an observer, so the paths it pushes come out
        /// through OpenFileForEditingObservable.
        /// </summary>
        private readonly Subject<string> openFileForEditingSubject;
        /// <summary>
        /// Subscriptions that only live while connected. They are cleared on disconnect, added
        /// again on each reconnect and disposed in OnDispose; its IsDisposed state also tells the
        /// delayed connect handler to stop.
        /// </summary>
        private readonly CompositeDisposable disposablesIfValid;
        /// <summary>
        /// Subscriptions kept for the whole lifetime of the view model.
        /// </summary>
        private readonly CompositeDisposable disposables;
        private readonly ModalAnalysisManager modalAnalysisManager;
        private readonly ExtendedUndoService undoService;
        /// <summary>
        /// Supplies the host element for the source-selection dialog; OnDispose replaces it with a
        /// getter that returns null.
        /// </summary>
        private Func<FrameworkElement> getExplicitContainer;
        private ModalAnalysisSelection selection;
        /// <summary>
        /// Set only when the initial selection is invalid at construction; onLoaded disposes it and
        /// sets it to null on the first ready signal.
        /// </summary>
        private IDisposable loadedDisposable;
        /// <summary>
        /// The dialog currently open, if any. While it is non-null, further dialog requests reuse
        /// its result; it is reset to null once a valid selection has been made.
        /// </summary>
        private ModalWindowRunner runner;

        public ModalAnalysisManagerViewModel(ModalAnalysisManager manager, ExtendedUndoService undoService,
                                             IObservable<bool> isDocumentLoadedObservable, OnlineHelpTopic helpTopicId,
                                             Func<string> getProjectName, Func<FrameworkElement> getExplicitContainer)
        {
            this.isBusySubject = new BehaviorSubject<bool>(true);
            this.openFileForEditingSubject = new Subject<string>();
            this.disposablesIfValid = new CompositeDisposable();

            this.modalAnalysisManager = manager;
            this.undoService = undoService;
            this.getExplicitContainer = getExplicitContainer;

            // True only when the library, its skeleton model and at least one measurable point all
            // exist; a null at any step yields false.
            var meshAvailable = this.modalAnalysisManager.SourceDataValidator
                                    .MeasPointLibraryObservable.Select(m => m?.ThreeDSkeletonModel?.MeasurablePoints.Any() == true);

            // Values are available only when at least one channel is active, the selected
            // frequency is above zero, a mesh exists and no transfer function calculation is
            // running. CombineLatest emits only after every source has emitted once. For example,
            // with active channels, a mesh, no calculation and a frequency of 0, the result is
            // false.
            var valuesAvailableObservable = this.modalAnalysisManager.ChannelsSelectionConfig.ActiveChannelsObservable
                                                .Select(activeChannels => activeChannels.Any())
                                                .CombineLatest(this.modalAnalysisManager.ContentsManager
                                                                   .SelectedFrequencyObservable
                                                                   .Select(frequency => frequency > 0), (a, b) => a && b)
                                                .CombineLatest(meshAvailable, (a, b) => a && b)
                                                .CombineLatest(this.modalAnalysisManager.TransferFunctionsManager
                                                                   .IsCalculatingObservable.Select(isCalculating =>
                                                                                                       !isCalculating), (a,
                                                                   b) => a && b)
                                                .DistinctUntilChanged();

            // The lambdas read the library path, its validity and the clock phase offset each time
            // the child asks for them, instead of capturing their values now.
            this.ContentsManagerViewModel = new ContentsManagerViewModel(
                this.modalAnalysisManager.ContentsManager, undoService, helpTopicId,
                this.modalAnalysisManager.TransferFunctionsManager.ShapeObservable, valuesAvailableObservable,
                // ReSharper disable once IdentifierTypo
                () => this.modalAnalysisManager.RawDataValidator.MeasPointLibraryPath,
                // ReSharper disable once IdentifierTypo
                () => this.modalAnalysisManager.RawDataValidator.IsMeasPointLibraryValid, getProjectName,
                () => this.modalAnalysisManager.CouplingManager.ClockPhaseOffset);

            this.InitialSelectionViewModel = new InitialSelectionViewModel(
                LogManager.GetLogger(ModalAnalysis_Module_Strings.Descr_UserLogger),
                modalAnalysisManager.LiveConnectionConfig, modalAnalysisManager.RawDataValidator,
                modalAnalysisManager.SourceDataValidator, Observer.AsObserver(this.openFileForEditingSubject));

            // The setter lambda routes page format changes through this.PageFormat, which writes
            // them into the manager.
            var modalAnalysisConfig = new ModalAnalysisConfig(this.modalAnalysisManager.PageFormatObservable,
                                                              p => this.PageFormat = p,
                                                              this.modalAnalysisManager.ChannelsSelectionConfig,
                                                              this.modalAnalysisManager.ContentsManager.ContentsConfig,
                                                              this.modalAnalysisManager.CouplingManager);

            this.ChannelsSelectionViewModel = new Channels2DSelectionViewModel(
                this.undoService, this.modalAnalysisManager.ChannelsSelectionConfig, this.getGroup);
            // The channel view model has to exist before this line, because the manager's config
            // takes its method as a delegate.
            this.modalAnalysisManager.ChannelsSelectionConfig.GetAllActiveChannels = this.ChannelsSelectionViewModel.
                GetAllActiveChannels;

            var allDisposables = new CompositeDisposable();
            // Re-raises PageFormat change notification, because the property has no backing field
            // of its own.
            allDisposables.Add(this.modalAnalysisManager.PageFormatObservable
                                   .Subscribe(p => this.OnPropertyChanged(nameof(this.PageFormat))));

            allDisposables.Add(this.InitialSelectionViewModel.IsReloadingObservable.Subscribe(
                                   value =>
                                   {
                                       // Without a live connection to the project, a reload
                                       // reopens the source-selection dialog and leaves the
                                       // overlay unchanged; otherwise the overlay follows the
                                       // reload flag.
                                       if (!this.InitialSelectionViewModel.HasLiveConnectionToProject)
                                       {
                                           this.onReopenInitialAddDialog();
                                           return;
                                       }

                                       this.ShowBusyOverlay = value;
                                   }));

            // ReSharper disable once AsyncVoidLambda
            allDisposables.Add(this.modalAnalysisManager.IsConnectedObservable
                                   .ObserveOnDispatcher().Subscribe(
                                       async value =>
                                       {
                                           // On disconnect, connection-scoped subscriptions are
                                           // dropped and the overlay is shown, which also makes
                                           // the undo service ignore actions.
                                           if (!value)
                                           {
                                               this.disposablesIfValid.Clear();
                                               this.ShowBusyOverlay = true;
                                               return;
                                           }

                                           // DistinctUntilChanged means a new
                                           // ModalAnalysisSelection is built only when the
                                           // selected file actually differs from the last one.
                                           // This handler runs on the dispatcher through
                                           // ObserveOnDispatcher.
                                           this.disposablesIfValid.Add(this.ChannelsSelectionViewModel.SelectedFileObservable.DistinctUntilChanged()
                                                                           .Subscribe(file =>
                                                                                      {
                                                                                          this.Selection = new ModalAnalysisSelection(undoService, helpTopicId,
                                                                                                               this.isBusySubject.Select(v => !v)
                                                                                                                   .AsObservable(),
                                                                                                               modalAnalysisConfig,
                                                                                                               this.ContentsManagerViewModel
                                                                                                                   .ThreeDModelsManagerViewModel
                                                                                                                   .ShapeAnimationVideoSettings,
                                                                                                               this.ContentsManagerViewModel
                                                                                                                   .ShapeTableViewModel
                                                                                                                   .SelectedShapeObservable,
                                                                                                               file);
                                                                                      }));
                                           // Keeps the overlay visible for as long as a video
                                           // export runs.
                                           this.disposablesIfValid.Add(this.AnimationVideoExporter.IsExportRunningObservable
                                                                           .Subscribe(isRunning => this.ShowBusyOverlay = isRunning));
                                           // Keeps the overlay up for one second after connecting
                                           // before it is cleared.
                                           await Task.Delay(TimeSpan.FromSeconds(1));
                                           // A view model disposed during the wait keeps its
                                           // disposed busy state untouched.
                                           if (this.disposablesIfValid.IsDisposed)
                                           {
                                               return;
                                           }

                                           this.ShowBusyOverlay = false;
                                       }));
            // Assigned to the readonly field only after every lifetime subscription has been
            // added.
            this.disposables = allDisposables;

            if (this.InitialSelectionViewModel.IsValid)
            {
                this.InitialSelectionViewModel.Connect();
            }
            else
            {
                // Ready means the document is loaded and raw data is not loading. Only the first
                // true value matters, because onLoaded disposes this subscription.
                this.loadedDisposable = isDocumentLoadedObservable.CombineLatest(
                                                                      modalAnalysisManager.RawDataValidator
                                                                          .IsLoadingObservable, (docLoaded,
                                                                               dataIsLoading) => docLoaded && !dataIsLoading)
                                                                  .Where(isReady => isReady).Subscribe(a => this.onLoaded());
            }

            // Gives Selection a starting value that has no file; the connected file subscription
            // replaces it when a file is selected.
            this.Selection = new ModalAnalysisSelection(undoService, helpTopicId,
                                                        this.isBusySubject.Select(v => !v).AsObservable(),
                                                        modalAnalysisConfig,
                                                        this.ContentsManagerViewModel
                                                            .ThreeDModelsManagerViewModel.ShapeAnimationVideoSettings,
                                                        this.ContentsManagerViewModel.ShapeTableViewModel
                                                            .SelectedShapeObservable, null);
        }

        /// <summary>
        /// Cancels any open dialog first, then drops subscriptions before disposing the busy
        /// subject, so no handler pushes into a disposed subject. The child view models are
        /// disposed last.
        /// </summary>
        protected override void OnDispose()
        {
            this.runner?.Cancel();
            this.loadedDisposable?.Dispose();
            this.disposables.Dispose();
            this.disposablesIfValid.Dispose();
            this.isBusySubject.Dispose();
            this.ChannelsSelectionViewModel.Dispose();
            this.ContentsManagerViewModel.Dispose();
            this.InitialSelectionViewModel.Dispose();
            // Releases the captured container getter while keeping later calls free of
            // null-delegate errors.
            this.getExplicitContainer = () => null;
        }

        /// <summary>
        /// DistinctUntilChanged suppresses repeated values; as a BehaviorSubject, the source gives
        /// each new subscriber the current state first.
        /// </summary>
        public IObservable<bool> IsBusyObservable => this.isBusySubject.DistinctUntilChanged().AsObservable();
        public IObservable<string> OpenFileForEditingObservable => this.openFileForEditingSubject.AsObservable();

        /// <summary>
        /// One stream of exported file paths, from both the video exporter and the shape table.
        /// </summary>
        public IObservable<string> FileExportedObservable => this.AnimationVideoExporter.VideoExportedObservable.Merge(
            this.ContentsManagerViewModel.ShapeTableViewModel.FileExportedObservable);

        public ContentsManagerViewModel ContentsManagerViewModel { get; }
        public InitialSelectionViewModel InitialSelectionViewModel { get; }
        public Channels2DSelectionViewModel ChannelsSelectionViewModel { get; }
        public AnimationVideoExporter AnimationVideoExporter => this.ContentsManagerViewModel.ThreeDModelsManagerViewModel.AnimationVideoExporter;
        public RelayCommand ExportAllVideos => this.ContentsManagerViewModel.ThreeDModelsManagerViewModel.ExportAllVideos;

        /// <summary>
        /// Reads and writes go straight to the manager; change notification comes from the
        /// PageFormatObservable subscription.
        /// </summary>
        public PageFormat PageFormat { get => this.modalAnalysisManager.PageFormat;
            set { this.modalAnalysisManager.PageFormat = value; }
        }

        public bool ShowBusyOverlay
        {
            get => this.isBusySubject.Value;
            set
            {
                // Returning early on equal values keeps the undo toggles paired, so each
                // StartIgnoringActions is followed by exactly one StopIgnoringActions.
                if (value == this.isBusySubject.Value)
                {
                    return;
                }

                this.isBusySubject.OnNext(value);
                this.OnPropertyChanged(nameof(this.ShowBusyOverlay));

                // While the overlay is shown, actions are not recorded for undo.
                if (value)
                {
                    this.undoService?.StartIgnoringActions();
                }
                else
                {
                    this.undoService?.StopIgnoringActions();
                }
            }
        }

        public object Selection
        {
            get => this.selection;
            private set
            {
                // A value that is not a ModalAnalysisSelection is stored as null. The event fires
                // on every assignment, even when the value is the same.
                this.selection = value as ModalAnalysisSelection;
                this.SelectionChanged?.Invoke(this, new ObservableEventArgs(this.Selection));
            }
        }

        public event ObservableEventHandler SelectionChanged;

        public void ShowPresentation(BindingManager bindingManager) { this.ContentsManagerViewModel.ShowPresentation(bindingManager); }

        /// <summary>
        /// Disposing the readiness subscription first stops later ready signals from running this
        /// again. The dialog is shown only if the selection is invalid, validity is checked again
        /// once the dialog returns, and the view model connects only when the selection is valid.
        /// </summary>
        private async void onLoaded()
        {
            this.loadedDisposable.Dispose();
            this.loadedDisposable = null;

            if (!this.InitialSelectionViewModel.IsValid)
            {
                // it is an undo action and maybe not valid anymore
                await this.showInitialAddDialog();
            }

            if (!this.InitialSelectionViewModel.IsValid)
            {
                return;
            }

            // Clearing the runner lets a later request open a new dialog instead of reusing the
            // finished one.
            this.runner = null;
            this.InitialSelectionViewModel.Connect();
        }

        /// <summary>
        /// After a valid selection, undo history is cleared and the channels are rebuilt from the
        /// file paths of the current measurement files. The source data validator is connected 100
        /// ms after the channels are replaced.
        /// </summary>
        private async void onReopenInitialAddDialog()
        {
            await this.showInitialAddDialog();

            if (!this.InitialSelectionViewModel.IsValid)
            {
                return;
            }

            this.runner = null;
            this.undoService?.Clear();

            var fileList = this.modalAnalysisManager.RawDataValidator.MeasurementFiles.Select(f => f.FilePath).ToList();
            this.modalAnalysisManager.RawDataValidator.MeasPointLibraryPath =
                this.modalAnalysisManager.RawDataValidator.MeasPointLibraryPath;
            this.modalAnalysisManager.RawDataValidator.ReplaceChannels(fileList);
            await Task.Delay(TimeSpan.FromMilliseconds(100));
            this.modalAnalysisManager.SourceDataValidator.Connect();
        }

        /// <summary>
        /// If a dialog is already open, its result task is returned, so onLoaded and a reload await
        /// the same window. Otherwise a window of at least 700 by 300 is opened, with no close or
        /// cancel, inside the element supplied by getExplicitContainer.
        /// </summary>
        private Task<bool?> showInitialAddDialog()
        {
            if (this.runner != null)
            {
                return this.runner.Result;
            }

            this.runner = DialogService.ShowModalWindow(ModalAnalysis_Module_Strings.Title_SourceDataSelection,
                                                        new("ModalAnalysisEntryDialog", this.InitialSelectionViewModel),
                                                        () => new InitialAddControl(),
                                                        () => new StructuralAnalysis.Common.DialogSupplementaryControl(),
                                                        ModalWindowConfiguration.Builder().WithMinSize(700, 300)
                                                                                .WithCloseAllowed(false)
                                                                                .WithCancelAllowed(false).WithExplicitContainer(
                                                                                    this.getExplicitContainer.Invoke()
                                                                                       ).Build());
            return this.runner.Result;
        }

        /// <summary>
        /// Supplies measurement groups to the channel view model. It returns DefaultGroup when the
        /// library is invalid, when no measurable point has this number or when the matching point
        /// has no group. With duplicate numbers, the first match wins; for example, number 5 with
        /// no matching point gives DefaultGroup.
        /// </summary>
        private IMeasGroup getGroup(int number)
        {
            if (!this.modalAnalysisManager.RawDataValidator.IsMeasPointLibraryValid)
            {
                return MeasGroup.DefaultGroup;
            }

            var measPoint = this.modalAnalysisManager.RawDataValidator.MeasPointLibrary.MeasurablePoints.FirstOrDefault
                (p => p.GetNumber() == number);

            return measPoint != null && measPoint.HasGroup() ? measPoint.GetGroup() : MeasGroup.DefaultGroup;
        }
    }
}
