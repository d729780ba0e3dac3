/*
 * Hosts one modal analysis project as a shell document: the constructor only stores its arguments,
 * and Initialize must then run once to create or load the ModalAnalysisManager and wire up the
 * view model, undo, persistence, bindings and edit commands. While loading, the undo service
 * ignores actions. A delayed callback clears or resets the undo state once the view model first
 * reports it is not busy. Print and every export build on clonePresentationForExport, which copies
 * the live presentation, refills the copied charts with curves taken from the manager and applies
 * a page format. OnClosed disposes the subscriptions first, then the owned resources, and drops
 * the references.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NorleZo.ApplicationFramework;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.ApplicationFramework.UI;
using NorleZo.ApplicationFramework.UI.Wpf;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.ArtemiSuite.ModalAnalysis.Properties;
using NorleZo.DataBinding;
using NorleZo.Fundamentals.Attributes;
using NorleZo.Fundamentals.CoordinateSystem;
using NorleZo.Fundamentals.Data;
using NorleZo.Fundamentals.Representation;
using NorleZo.Fundamentals.Strings;
using NorleZo.Globalization;
using NorleZo.Hdf.SDK;
using NorleZo.ModalAnalysis;
using NorleZo.ModalAnalysis.Properties;
using NorleZo.Presentation;
using NorleZo.Presentation.Contents;
using NorleZo.Presentation.Contents.ChartContent;
using NorleZo.Presentation.Contents.ColorBandDiagramContent;
using NorleZo.Presentation.DataBinding;
using NorleZo.Presentation.Export;
using NorleZo.Presentation.UI;
using NorleZo.Presentation.UI.WPFLayoutRealizer;
using NorleZo.StaticResources;
using NorleZo.StaticResources.UI;
using NorleZo.StructuralAnalysis.Common;
using NorleZo.UGS;
using NorleZo.UGS.Datasources;
using NorleZo.Xml;
using Application = System.Windows.Application;
using Colors = NorleZo.StaticResources.UI.Colors;
using WpfBinding = System.Windows.Data.Binding;

namespace NorleZo.ArtemiSuite.ModalAnalysis
{
    /// <summary>
    ///     Interaction logic for ModalAnalysisDocumentContent.xaml
    /// </summary>
    public partial class ModalAnalysisDocumentContent : UserControl, 
                                                        IDocument, 
                                                        IEditCommandAcceptorProvider, 
                                                        IObservableProvider, 
                                                        IPrintable, 
                                                        IPowerPointExportable, 
                                                        IPdfExportable,
                                                        IImageExportable,
                                                        IPersistenceProvider,
                                                        IUndoProvider,
                                                        IHelpContext,
                                                        IRenamable
    {
        /// <summary>
        /// Required import without a default. Both Initialize and Print call Create on it with no
        /// null check.
        /// </summary>
        [Import]
        private BindingManagerFactory bindingManagerFactory;

        /// <summary>
        /// Optional import. When it is absent, Initialize returns early and the initial selection
        /// view never gets a recent file list.
        /// </summary>
        [Import(AllowDefault = true)]
        private IRecentFileHistory recentFileHistory;

        /// <summary>
        /// Optional import. Exported file paths are recorded only when it is present.
        /// </summary>
        [Import(AllowDefault = true)]
        private IRecentResults recentResults;

        /// <summary>
        /// Passed on to ModalAnalysisControl as is, so the control may receive null.
        /// </summary>
        [Import(AllowDefault = true)]
        private IPresentationExport presentationExport;

        /// <summary>
        /// Optional import. Without it, tryCreateProgress returns null, so video export shows no
        /// progress bar, but the busy overlay is still toggled.
        /// </summary>
        [Import(AllowDefault = true)]
        private IProgressCreator progressCreator;

        [Import(AllowDefault = true)]
        private IFileLoadManager fileLoadManager;

        /// <summary>
        /// Holds the Rx subscriptions. OnClosed disposes it before resources, so no handler runs
        /// after the objects it touches are disposed.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        /// <summary>
        /// Owns the undo service, manager, view model, observable control, binding manager and edit
        /// command acceptor, all disposed together in OnClosed.
        /// </summary>
        private readonly CompositeDisposable resources = new CompositeDisposable();
        private readonly string documentFilePath;
        private readonly IStorageContext context;
        private readonly bool restoreAsNew;
        private readonly bool shouldBeDirty;
        /// <summary>
        /// The BehaviorSubject keeps the current name. The DocumentName getter reads its Value, and
        /// a new subscriber receives the latest name at once.
        /// </summary>
        private readonly BehaviorSubject<string> documentNameChanged;
        private ObservableControl observableControl;
        private ExtendedUndoService undoService;
        private EditCommandAcceptorControl editCommandAcceptorControl;
        private ModalAnalysisPersistenceHandler persistenceHandler;
        private BindingManager bindingManager;
        private ModalAnalysisManager modalAnalysisManager;
        private ModalAnalysisManagerViewModel modalAnalysisManagerViewModel;
        private InitialSelectionViewModel initialSelectionViewModel;
        /// <summary>
        /// Caches the last value computed inside ExportableChanged. It stays false until something
        /// subscribes to that observable and a first value arrives.
        /// </summary>
        private bool isExportable;

        #region Constructors

        /// <summary>
        /// Stores state only, with no loading. A null documentFilePath means a new empty project. A
        /// null context means the file at the path is read directly. restoreAsNew and shouldBeDirty
        /// decide how the undo and file state are finalized in Initialize.
        /// </summary>
        public ModalAnalysisDocumentContent(string        documentName,
                                            string        documentFilePath = null,
                                            IStorageContext context = null,
                                            bool          restoreAsNew = false,
                                            bool          shouldBeDirty = false)
        {
            this.InitializeComponent();

            this.documentNameChanged = new BehaviorSubject<string>(documentName);
            this.documentFilePath = documentFilePath;
            this.context = context;
            this.restoreAsNew = restoreAsNew;
            this.shouldBeDirty = shouldBeDirty;
        }

        /// <summary>
        /// Must be called once, after construction and after the imports are satisfied. The order
        /// inside matters: the undo service must exist before the manager, view model and
        /// persistence handler that receive it, and the persistence handler is used by the delayed
        /// callback set up above it.
        /// </summary>
        public void Initialize()
        {
            // undo service - don't record the loading of the document
            this.undoService = new ExtendedUndoService(new UndoService());
            // Registered in resources so that it is disposed when the document closes.
            this.resources.Add(this.undoService);
            this.undoService.StartIgnoringActions();

            if (this.documentFilePath == null)
            {
                this.modalAnalysisManager = new ModalAnalysisManager();
            }
            else
            {
                // A supplied storage context takes precedence over a file context built from the
                // path.
                var storageContext = this.context ?? new FileStorageContext(this.documentFilePath);
                // A file that cannot be read or is damaged leaves no manager, so the document
                // cannot be built and the load is reported as failed.
                if (!ModalAnalysisSerializer.TryLoad(storageContext, this.documentFilePath, out this.modalAnalysisManager))
                {
                    throw new InvalidDataException("Loading Modal Analysis Project '" + this.documentFilePath + "' failed");
                }
            }

            // Added only after a successful load, because a failed load throws before this point.
            this.resources.Add(this.modalAnalysisManager);

            // setup viewmodel
            this.modalAnalysisManager.GetXGridLayout =
                () => this.ModalAnalysisControl.ChannelsSelectionControl.XGridLayout;

            // A layout stored in the project overwrites the control's layout. Without one, the
            // control keeps its own. The delegate above reads the control's layout at call time,
            // so the manager always gets the current one.
            if (this.modalAnalysisManager.XGridLayout != null)
            {
                this.ModalAnalysisControl.ChannelsSelectionControl.XGridLayout =
                    this.modalAnalysisManager.XGridLayout;
            }

            // The Loaded event is mapped to true to tell the view model the control is loaded. The
            // name and host are passed as delegates, so later renames are seen.
            this.modalAnalysisManagerViewModel = new ModalAnalysisManagerViewModel(this.modalAnalysisManager, 
                                                                             this.undoService,
                                                                               Observable.FromEventPattern<RoutedEventArgs>(this, nameof(Loaded)).Select(e => true),
                                                                             this.HelpTopicID,
                                                                               () => this.DocumentName,
                                                                               () => this.Host);
            this.resources.Add(this.modalAnalysisManagerViewModel);

            // View is this control, so the whole XAML tree binds to the view model.
            this.View.DataContext = this.modalAnalysisManagerViewModel;
            this.initialSelectionViewModel = this.modalAnalysisManagerViewModel.InitialSelectionViewModel;
            // fileLoadManager is an optional import. If it is absent, a request to open a file is
            // ignored.
            this.disposables.Add(this.modalAnalysisManagerViewModel.OpenFileForEditingObservable.Subscribe(path =>
                                                                                                      this.fileLoadManager
                                                                                                          ?.Open(path)));
            // Exposed to the shell through IObservableProvider.Observable.
            this.observableControl = new ObservableControl(this.modalAnalysisManagerViewModel, this.ModalAnalysisControl);
            this.resources.Add(this.observableControl);

            // Waits for the first not-busy value, takes only that one, and then waits 500 ms more.
            // With restoreAsNew, the file is cleared again. Otherwise the undo history is cleared
            // and, unless shouldBeDirty is set, reset so the document counts as unchanged. Delay
            // runs the callback after Initialize has returned, so persistenceHandler is set by
            // then.
            this.disposables.Add(this.modalAnalysisManagerViewModel.IsBusyObservable.Where(isBusy => !isBusy).Take(1).Delay(TimeSpan.FromMilliseconds(500)).Subscribe(_ =>
                                                                                                                        {
                                                                                                                            if (this.restoreAsNew)
                                                                                                                            {
                                                                                                                                this.persistenceHandler.ClearFile(this.shouldBeDirty);
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                this.undoService.Clear();

                                                                                                                                if (!this.shouldBeDirty)
                                                                                                                                {
                                                                                                                                    this.undoService.Reset();
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }));

            this.ModalAnalysisControl.SetPresentationExport(this.presentationExport);

            // binding manager
            this.bindingManager = this.bindingManagerFactory.Create();
            this.resources.Add(this.bindingManager);

            // edit command acceptor
            this.editCommandAcceptorControl = new EditCommandAcceptorControl(new FocussedEditCommandAcceptor(), this);
            this.resources.Add(this.editCommandAcceptorControl);

            // persistence handler
            this.persistenceHandler = new ModalAnalysisPersistenceHandler(this.modalAnalysisManager,
                                                                          this.undoService,
                                                                          this.documentFilePath,
                                                                          () => this.DocumentName);
            // A new file path renames the document to its file name part. For example,
            // a/b/plate.ext becomes plate.ext.
            this.disposables.Add(this.persistenceHandler.FilePathChanged.Subscribe(n => this.DocumentName = Path.GetFileName(n)));

            // Shared by the two subscriptions below. It holds the reporter for the running video
            // export and is null when no export runs or no progress creator is imported.
            IProgressReporting videoProgressReporting = null;
            // Each exported file is recorded as a recent result under the current document name.
            this.disposables.Add(this.modalAnalysisManagerViewModel.FileExportedObservable.Subscribe(filePath =>
                                                                      this.recentResults?.AddFiles(this.DocumentName,
                                                                                                   new[]
                                                                                                   {
                                                                                                       filePath
                                                                                                   })));
            // Skip(1) drops the first value this observable produces, so only later changes act.
            // true shows the busy overlay and starts a progress reporter. false hides the overlay
            // and disposes the reporter.
            this.disposables.Add(this.modalAnalysisManagerViewModel.AnimationVideoExporter.IsExportRunningObservable.Skip(1).Subscribe(isRunning =>
                                                                                                                                            {
                                                                                                                                                if (isRunning)
                                                                                                                                                {
                                                                                                                                                    this.modalAnalysisManagerViewModel.ShowBusyOverlay = true;
                                                                                                                                                    videoProgressReporting = this.tryCreateProgress(this.Id,
                                                                                                                                                                                                    ModalAnalysis_Module_Strings.Title_Progress_ExportingVideo);
                                                                                                                                                }
                                                                                                                                                else
                                                                                                                                                {
                                                                                                                                                    this.modalAnalysisManagerViewModel.ShowBusyOverlay = false;
                                                                                                                                                    videoProgressReporting?.Dispose();
                                                                                                                                                    videoProgressReporting = null;
                                                                                                                                                }
                                                                                                                                            }));
            // The progress is truncated to int, so 42.7 reports 42. Values are dropped while no
            // reporter exists.
            this.disposables.Add(this.modalAnalysisManagerViewModel.AnimationVideoExporter.ExportProgressObservable.Subscribe(value => videoProgressReporting?.ReportProgress((int)value)));
            // Clears the file association right away. The delayed callback above clears it again
            // once the view model is idle.
            if (this.restoreAsNew)
            {
                this.persistenceHandler.ClearFile(this.shouldBeDirty);
            }

            // Returning here skips only the recent file wiring, which is the last step.
            if (this.recentFileHistory == null)
            {
                return;
            }

            // The entries are filtered to paths that are valid measurement point library files.
            // They are passed as a delegate, so the list is computed when it is requested rather
            // than now.
            this.initialSelectionViewModel.UpdateRecentFileHistory(this.recentFileHistory.EntriesChanged,
                                                                   () => this.recentFileHistory.Entries
                                                                             .Select(e => e.FullPath).Where(e => e.IsValidFile(FileTypes.MeasurementPointLibrary)));
        }

        #endregion

        #region IDocument Support

        /// <summary>
        /// Assigned from outside and used as the shell area id when a progress reporter is created.
        /// </summary>
        public string Id { get; set; }

        public string FactoryId => ModalAnalysis_Module_Strings.ModalAnalysis_FactoryId;

        public string DocumentName
        {
            get => this.documentNameChanged.Value;
            set => this.documentNameChanged.OnNext(value);
        }

        /// <summary>
        /// AsObservable hides the subject, so subscribers cannot push names themselves.
        /// </summary>
        public IObservable<string> DocumentNameChanged => this.documentNameChanged.AsObservable();

        public ImageSource Image16 => ImageSources.ModalAnalysis_16;
        
        public FrameworkElement View => this;

        public ModalAnalysisManager ModalAnalysisManager => this.modalAnalysisManager;

        public IPersistenceHandler PersistenceHandler => this.persistenceHandler;

        public IUndoService UndoService => this.undoService;

        #endregion

        #region ShellArea Support

        void IShellAreaLifeCycle.OnActivated()
        {
        }

        void IShellAreaLifeCycle.OnDeactivated()
        {
        }

        void IShellAreaLifeCycle.OnDisplayed()
        {
            // Runs on every display, handing the view model this document's binding manager.
            this.modalAnalysisManagerViewModel.ShowPresentation(this.bindingManager);
        }

        void IShellAreaLifeCycle.OnHidden()
        {
        }

        #endregion

        #region Document Support

        void IDocumentLifeCycle.OnOpened()
        {
        }

        void IDocumentLifeCycle.OnClosing(ref bool cancel)
        {
        }

        /// <summary>
        /// Runs the teardown in order: subscriptions, owned resources, the control and the undo
        /// history, then the references are dropped. After this, members that use these fields,
        /// such as Size, the exports or CanRename, must not be called.
        /// </summary>
        void IDocumentLifeCycle.OnClosed()
        {
            this.disposables.Dispose();
            this.resources.Dispose();
            this.ModalAnalysisControl.Dispose();
            this.undoService.Clear();

            this.undoService = null;
            this.editCommandAcceptorControl = null;
            this.persistenceHandler = null;
            this.bindingManager = null;
            this.modalAnalysisManager = null;
            this.initialSelectionViewModel = null;
            this.modalAnalysisManagerViewModel = null;
        }

        #endregion

        #region IEditCommandAcceptorProvider Support

        IEditCommandAcceptor IEditCommandAcceptorProvider.EditCommandAcceptor => this.editCommandAcceptorControl;

        #endregion

        #region IObservable Support

        IObservable IObservableProvider.Observable => this.observableControl;

        #endregion

        #region IPrintable Support

        void IPrintable.Print()
        {
            // Printing works on a clone, so the layout changes made for the page never reach the
            // live presentation.
            var exportData = this.clonePresentationForExport();

            // Get the Bindings for the presentation
            // The print's own binding manager is released once the print is done.
            using var printBindingManager = this.bindingManagerFactory.Create();
            // Pairs the clone's bindings with the print-only binding manager created above.
            var bindingService = new BindingService(exportData.Bindings, printBindingManager);
            var printer = new PresentationPrinter();

            printer.Print(exportData.Presentation, bindingService, this.modalAnalysisManagerViewModel.ContentsManagerViewModel.PresenterIntegration);
        }

        #endregion

        #region IPowerPointExportable, IPdfExportable and IImageExportable Support

        /// <summary>
        /// Chosen by the export settings. Canvas uses the presenter's current canvas size, Fixed
        /// uses the size stored in the settings, and Format uses the padded page size of the
        /// document's page format. Any other mode throws.
        /// </summary>
        public Size Size
        {
            get
            {
                switch (BitmapExportSettings.Default.PageSizeMode)
                {
                    case ImageExportSizeMode.Canvas:
                        var presenterViewModel = this.modalAnalysisManagerViewModel.ContentsManagerViewModel.PresenterViewModel;
                        return new Size(presenterViewModel.CanvasWidth, presenterViewModel.CanvasHeight);
                    case ImageExportSizeMode.Fixed:
                        return BitmapExportSettings.Default.PageFixedSize;
                    case ImageExportSizeMode.Format:
                        return this.modalAnalysisManagerViewModel.PageFormat.PaddedSize();
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Each read builds and fills a new clone, so reading this twice does the work twice.
        /// </summary>
        ExportData IPowerPointExportable.Presentation
        {
            get
            {
                return this.clonePresentationForExport();
            }
        }

        ExportData IPdfExportable.Presentation
        {
            get
            {
                return this.clonePresentationForExport();
            }
        }

        ExportData IImageExportable.Presentation
        {
            get
            {
                // Builds the page from Size with zero margins, so the image has exactly the size
                // reported by Size.
                return this.clonePresentationForExport(PageFormat.FromSize(this.Size, new Thickness()));
            }
        }

        /// <summary>
        /// The export always covers one page, which matches clonePresentationForExport using only
        /// the first page.
        /// </summary>
        int IExportable.CurrentPageNumber => 1;

        int IExportable.TotalNumberOfPages => 1;

        /// <summary>
        /// Drops the extension of the document name, so plate.ext becomes plate.
        /// </summary>
        string IExportable.Name => Path.GetFileNameWithoutExtension(this.DocumentName);

        /// <summary>
        /// Returns the value last cached by ExportableChanged rather than computing it fresh.
        /// </summary>
        bool IExportable.Exportable => this.isExportable;

        /// <summary>
        /// true only when the project is valid and video export is possible. Each combined pair
        /// also writes isExportable. DistinctUntilChanged suppresses repeats. Every read of this
        /// property creates a new observable chain.
        /// </summary>
        IObservable<bool> IExportable.ExportableChanged => this.modalAnalysisManager.IsValidObservable.CombineLatest(this.modalAnalysisManager.CanExportVideoObservable, (v1, v2) =>
                                                                                                                                                              {
                                                                                                                                                                  this.isExportable = v1 && v2;
                                                                                                                                                                  return this.isExportable;
                                                                                                                                                              }).DistinctUntilChanged();

        #endregion

        #region IHelpContext Support

        public OnlineHelpTopic HelpTopicID => OnlineHelpTopic.ArtemiSuite_ModalAnalysis;

        #endregion

        #region IRenamable Support

        /// <inheritdoc cref="IRenamable"/>
        public bool CanRename => !this.persistenceHandler.HasFile;

        /// <inheritdoc cref="IRenamable"/>
        public void Rename(string name)
        {
            this.DocumentName = name;
        }

        #endregion

        #region Presentation

        /// <summary>
        /// Clones the presentation of the contents for print and export, fills the cloned charts
        /// and applies the given page format, or the document's own when none is given.
        /// </summary>
        private ExportData clonePresentationForExport(PageFormat pageFormat = null)
        {
            // Cloning keeps the export edits, such as removed placeholders, transparent borders
            // and added curves, away from the live presentation.
            var clonedPresentation = this.modalAnalysisManagerViewModel.ContentsManagerViewModel.Presentation.Clone();

            this.cloneChartContents(clonedPresentation);
            applyPageFormatToPresentation(clonedPresentation, pageFormat ?? this.modalAnalysisManagerViewModel.PageFormat);

            // The clone is paired with the document's own bindings. Print pairs them with its own
            // manager.
            return new ExportData(clonedPresentation, this.bindingManager.Bindings);
        }

        /// <summary>
        /// Matches the original and cloned contents by index on the first page only, so it depends
        /// on the clone keeping the same order and count. The cases are checked in order. Contents
        /// of other types are left as cloned.
        /// </summary>
        private void cloneChartContents(IPresentation<IPresentationPage> clonedPresentation)
        {
            var originalContents = this.modalAnalysisManagerViewModel.ContentsManagerViewModel.Presentation
                                       .PresentationPages.First().Contents.ToList();
            var clonedContents = clonedPresentation.PresentationPages.First().Contents.ToList();

            for (int i = 0; i < originalContents.Count; i++)
            {
                var originalContent = originalContents[i];
                var clonedContent = clonedContents[i];

                switch (originalContent)
                {
                    case ColorBandDiagramContent colorBandDiagramContent:
                        this.cloneColorBandDiagram((clonedContent as ColorBandDiagramContent).Chart, colorBandDiagramContent.Chart);
                        break;
                    case ChartContent chartContent:
                        // Layout ids starting with the Detection name get the selected channel
                        // plus an envelope. All other chart contents get every active channel.
                        if (chartContent.LayoutId.StartsWith(ContentType.Detection.ToString()))
                        {
                                // The async method is not awaited. Its envelope part runs when the
                                // first envelopes arrive, which may be after the export data has
                                // been returned.
                                this.clone2DSingleDiagram((clonedContent as ChartContent).Chart2D, chartContent.Chart2D);
                        }
                        else
                        {
                            this.clone2DMultipleDiagram((clonedContent as ChartContent).Chart2D, chartContent.Chart2D);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Removes unfilled placeholders, makes chart borders transparent, then sets the page
        /// format and lays the page out. ToArray takes a snapshot, so removing contents does not
        /// change the sequence being enumerated.
        /// </summary>
        private static void applyPageFormatToPresentation(IPresentation<IPresentationPage> presentation, PageFormat pageFormat)
        {
            var layouter = new WpfLayouter();
            var presentationPage = presentation.PresentationPages.First();

            // Remove all placeholders that have no assigned content from presentation
            presentationPage.Contents.OfType<BindableContent>().Where(c => c.LayoutId == null).ToArray().ForEach(presentationPage.RemoveContent);

            foreach (var chartContent in presentationPage.Contents.OfType<ChartContent>()) 
            {
                chartContent.BorderColor = Colors.Transparent;
            }

            presentationPage.PageFormat = pageFormat;
            // Realized after the format is set, so positions are computed for the new page size.
            presentationPage.RealizeLayout(layouter);
        }

        /// <summary>
        /// Adds the transfer function of the selected channel and then, depending on the cloned
        /// chart's complex representation, an envelope curve placed before it.
        /// </summary>
        private async void clone2DSingleDiagram(Diagram2D clonedDiagram2D, Diagram2D previousDiagram2D)
        {
            CombinedChannel2D selectedChannel = this.modalAnalysisManager.ChannelsSelectionConfig.SelectedChannel;

            var transferFunction = this.modalAnalysisManager.TransferFunctionsManager.GetResult(selectedChannel);

            // Without a result for the selected channel, the cloned chart keeps no added curve.
            if (transferFunction == null)
            {
                return;
            }

            // The x preset spans min to max with linear scaling. The y preset uses dB scaling with
            // the bounds Max-40 and Max+1.
            var defaultCurvePreset = new RepresentationPreset2D(new AxisPreset("Min", "Max", Scaling.linear), new AxisPreset("Max-40", "Max+1", Scaling.dB));
            // Uses style index 2 when the map has more than two entries, otherwise index 0. For
            // example, a count of 2 gives index 0.
            var colorPair = Diagram2DTemplate.Default.Curves.LineStyleMap.Count > 2
                ? Diagram2DTemplate.Default.Curves.LineStyleMap[2]
                : Diagram2DTemplate.Default.Curves.LineStyleMap[0];
            var datasource =
                new ComplexFloatVectorSource<EquidistantAbscissa>(transferFunction,
                                                                  selectedChannel.MeasPathSpec.ToString());

            var complexCurve = new ComplexCurve(datasource);
            complexCurve.SetName(datasource.Name);
            complexCurve.Real.SetRepresentationPresets(defaultCurvePreset);
            complexCurve.Imag.SetRepresentationPresets(defaultCurvePreset);
            complexCurve.Magnitue.SetRepresentationPresets(defaultCurvePreset);

            clonedDiagram2D.Curves.ComplexCurves.Add(complexCurve);
            clonedDiagram2D.TryRemoveBehavior<CachedRollingLineStylesBehavior>();
            
            // The original chart's settings are applied after the curve is added and the rolling
            // style behavior is removed.
            clonedDiagram2D.ApplySettings(previousDiagram2D.GetSettings());

            // Takes only the first envelope pair produced, then continues.
            var envelopes = await this.modalAnalysisManager.TransferFunctionsManager.EnvelopesObservable.FirstAsync().GetAwaiter();

            var (magnitude, dB) = envelopes;

            // If either envelope is missing, no envelope curve is added.
            if (magnitude == null || dB == null)
            {
                return;
            }

            // Real and Phase views get the magnitude envelope. Magnitude, Decibel and Loudness get
            // the dB envelope. Any other representation adds nothing. Inserting at index 0 puts
            // the envelope first in the curve list.
            var representation =
                        clonedDiagram2D.Curves.ComplexCurves.TryGetBehaviorState<ComplexRepresentationState>().ComplexRepresentation;

            switch (representation)
            {
                case ComplexRepresentation.Real:
                case ComplexRepresentation.Phase:
                    datasource =
                        new ComplexFloatVectorSource<EquidistantAbscissa>(magnitude,
                                                                          ModalAnalysis_Strings.Label_EnvelopeCurveName);
                    var magnitudeCurve = new ComplexCurve(datasource);
                    magnitudeCurve.SetName(datasource.Name);
                    magnitudeCurve.Real.SetRepresentationPresets(defaultCurvePreset);
                    magnitudeCurve.Imag.SetRepresentationPresets(defaultCurvePreset);
                    magnitudeCurve.Magnitue.SetRepresentationPresets(defaultCurvePreset);
                    magnitudeCurve.SetStyle(colorPair.RealLineStyle, colorPair.ImagLineStyle);
                    clonedDiagram2D.Curves.ComplexCurves.Insert(0, magnitudeCurve);
                    break;
                case ComplexRepresentation.Magnitude:
                case ComplexRepresentation.Decibel:
                case ComplexRepresentation.Loudness:
                    datasource = new ComplexFloatVectorSource<EquidistantAbscissa>(dB,
                                                                                          ModalAnalysis_Strings.Label_EnvelopeCurveName);
                    var dBCurve = new ComplexCurve(datasource);
                    dBCurve.SetName(datasource.Name);
                    dBCurve.Real.SetRepresentationPresets(defaultCurvePreset);
                    dBCurve.Imag.SetRepresentationPresets(defaultCurvePreset);
                    dBCurve.Magnitue.SetRepresentationPresets(defaultCurvePreset);
                    dBCurve.SetStyle(colorPair.RealLineStyle, colorPair.ImagLineStyle);
                    clonedDiagram2D.Curves.ComplexCurves.Insert(0, dBCurve);
                    break;
            }
        }

        /// <summary>
        /// The active channels' results are sorted by identifier in natural order, so Ch2 comes
        /// before Ch10. One curve is added per channel, then the original chart's settings are
        /// applied.
        /// </summary>
        private void clone2DMultipleDiagram(Diagram2D clonedDiagram2D, Diagram2D previousDiagram2D) 
        {
            CombinedChannel2D[] activeChannels = this.modalAnalysisManager.ChannelsSelectionConfig.ActiveChannels;
            var channels = this.modalAnalysisManager.TransferFunctionsManager.GetResults(activeChannels).OrderBy(p =>
                                                                                                                              p.Item1.Identifier,
                                                                                                                              NaturalStringComparer
                                                                                                                                  .Default);
            var defaultCurvePreset = new RepresentationPreset2D(new AxisPreset("Min", "Max", Scaling.linear),
                                                                new AxisPreset("Max-40", "Max+1", Scaling.dB));

            foreach (var channelPair in channels)
            {
                var channel = channelPair.Item1;
                var transferFunction = channelPair.Item2;

                var datasource =
                    new ComplexFloatVectorSource<EquidistantAbscissa>(channel.Identifier, transferFunction,
                                                                      channel.MeasPathSpec.ToString());

                var complexCurve = new ComplexCurve(datasource);
                complexCurve.SetName(datasource.Name);
                complexCurve.Real.SetRepresentationPresets(defaultCurvePreset);
                complexCurve.Imag.SetRepresentationPresets(defaultCurvePreset);
                complexCurve.Magnitue.SetRepresentationPresets(defaultCurvePreset);
                clonedDiagram2D.Curves.ComplexCurves.Add(complexCurve);
            }

            clonedDiagram2D.ApplySettings(previousDiagram2D.GetSettings());
        }

        /// <summary>
        /// Uses the same natural ordering as the 2D case. Each transfer function becomes a real
        /// vector of its magnitudes with the original config and attributes, so the color band
        /// chart shows the magnitude only.
        /// </summary>
        private void cloneColorBandDiagram(DiagramCB clonedColorBandChart, DiagramCB previousColorBandChart)
        {
            CombinedChannel2D[] activeChannels = this.modalAnalysisManager.ChannelsSelectionConfig.ActiveChannels;
            var channels      = this.modalAnalysisManager.TransferFunctionsManager.GetResults(activeChannels).OrderBy(p =>
                                                                                                                              p.Item1.Identifier,
                                                                                                                              NaturalStringComparer
                                                                                                                                  .Default);
            var representationPreset =
                RepresentationHelper.DataKindToRepsettings[DataKind.undefFunction].ToRepresentationPreset2D();

            // Curves are added while holding the shared chart lock.
            lock (Chart.SyncRoot)
            {
                foreach (var channelPair in channels)
                {
                    var channel           = channelPair.Item1;
                    var transferFunction = channelPair.Item2;

                    var datasource =
                        new RealFloatVectorSource<EquidistantAbscissa>(new PhysicalVectorReal(transferFunction.Config,
                                                                                              transferFunction.Data
                                                                                                              .Magnitude(),
                                                                                              transferFunction
                                                                                                  .AttributeStorage),
                                                                       channel.MeasPathSpec.ToString());

                    ColorBandCurve curve = new SimpleColorBandCurve(datasource)
                    {
                        Name = datasource.Name
                    };

                    curve.SetRepresentationPresets(representationPreset);

                    clonedColorBandChart.Curves.Add(curve);
                }
            }

            // Applied after the lock is released and all curves exist.
            clonedColorBandChart.ApplySettings(previousColorBandChart.GetSettings());
        }

        /// <summary>
        /// Creates a progress reporting object that can be used to report the progress of a long running operation.
        /// </summary>
        /// <param name="shellAreaId">ShellArea ID</param>
        /// <param name="title">Title of the progress bar</param>
        /// <param name="progressMode">Progress mode</param>
        private IProgressReporting tryCreateProgress(string      shellAreaId,
                                                     string      title,
                                                     ProgressMode progressMode = ProgressMode.AbleToCancel)
        {
            // Returns null when no progress creator is imported. The mode is set only on a created
            // reporter and defaults to AbleToCancel.
            var progressReporting = this.progressCreator?.Create(shellAreaId, title);

            progressReporting?.SetProgressMode(progressMode);
            return progressReporting;
        }

        #endregion
    }
}
