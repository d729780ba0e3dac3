// Stand-in for the NorleZo modal-analysis library (NorleZo.ModalAnalysis.*): the analysis manager
// and its parts, the configs that the property page edits, the selection and its settings page,
// and the view models of the document's view. The state that the module sets and reads (page
// format, contents grid, channels, source files, grid layout) is kept for real; measuring,
// transfer function calculation, 3D and the presenter are plain stand-ins without data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Controls;
using System.Xml.Linq;
using log4net;
using NorleZo.DataBinding;
using NorleZo.Fundamentals.Data;
using NorleZo.Globalization;
using NorleZo.ModalAnalysis.RawData;
using NorleZo.Presentation;
using NorleZo.Presentation.Contents;
using NorleZo.Presentation.UI;
using NorleZo.StructuralAnalysis.Common;
using NorleZo.StructuralAnalysis.Shape;
using NorleZo.ThreeDModel;
using NorleZo.UI.Framework.Infrastructure;

namespace NorleZo.ModalAnalysis.Properties
{
    public static class ModalAnalysis_Strings
    {
        public static string Label_EnvelopeCurveName => "Envelope";
    }
}

namespace NorleZo.ModalAnalysis.RawData
{
    /// <summary>
    /// A measurement file of the analysis.
    /// </summary>
    public class MeasurementFile
    {
        public MeasurementFile(string filePath)
        {
            this.FilePath = filePath;
        }

        public string FilePath { get; }
    }

    /// <summary>
    /// A file that a save moves: its id, its path and the path it has from now on.
    /// </summary>
    public class Include
    {
        public Include(string id, string path, string newPath)
        {
            this.Id = id;
            this.Path = path;
            this.NewPath = newPath;
        }

        public string Id { get; }

        public string Path { get; }

        public string NewPath { get; }
    }

    /// <summary>
    /// The source files of the analysis: the measurement point library and the measurement files.
    /// </summary>
    public class RawDataValidator
    {
        private readonly BehaviorSubject<MeasPointLibrary> measPointLibrary = new BehaviorSubject<MeasPointLibrary>(null);
        private string measPointLibraryPath;

        public string MeasPointLibraryPath
        {
            get => this.measPointLibraryPath;
            set
            {
                this.measPointLibraryPath = value;
                this.measPointLibrary.OnNext(File.Exists(value) ? new MeasPointLibrary() : null);
            }
        }

        public MeasPointLibrary MeasPointLibrary => this.measPointLibrary.Value;

        public IObservable<MeasPointLibrary> MeasPointLibraryObservable => this.measPointLibrary;

        public bool IsMeasPointLibraryValid => this.MeasPointLibrary != null;

        public List<MeasurementFile> MeasurementFiles { get; } = new List<MeasurementFile>();

        public IObservable<bool> IsLoadingObservable { get; } = Observable.Return(false);

        public void ReplaceChannels(IEnumerable<string> filePaths)
        {
            var files = filePaths.Select(p => new MeasurementFile(p)).ToList();
            this.MeasurementFiles.Clear();
            this.MeasurementFiles.AddRange(files);
        }
    }

    /// <summary>
    /// Connects the analysis to its checked source data.
    /// </summary>
    public class SourceDataValidator
    {
        private readonly RawDataValidator rawDataValidator;
        private readonly BehaviorSubject<bool> isConnected;

        public SourceDataValidator(RawDataValidator rawDataValidator, BehaviorSubject<bool> isConnected)
        {
            this.rawDataValidator = rawDataValidator;
            this.isConnected = isConnected;
        }

        public IObservable<MeasPointLibrary> MeasPointLibraryObservable => this.rawDataValidator.MeasPointLibraryObservable;

        public void Connect() => this.isConnected.OnNext(true);
    }
}

namespace NorleZo.ModalAnalysis
{
    public enum ContentType
    {
        Detection,
        Animation
    }

    /// <summary>
    /// The grid of contents: its rows and columns, and whether the contents are edited.
    /// </summary>
    public class ContentsConfig
    {
        private readonly BehaviorSubject<int> horizontalCount = new BehaviorSubject<int>(1);
        private readonly BehaviorSubject<int> verticalCount = new BehaviorSubject<int>(1);
        private readonly BehaviorSubject<bool> isEditing = new BehaviorSubject<bool>(false);

        public int HorizontalCount
        {
            get => this.horizontalCount.Value;
            set => this.horizontalCount.OnNext(value);
        }

        public IObservable<int> HorizontalCountObservable => this.horizontalCount;

        public int VerticalCount
        {
            get => this.verticalCount.Value;
            set => this.verticalCount.OnNext(value);
        }

        public IObservable<int> VerticalCountObservable => this.verticalCount;

        public bool IsEditing
        {
            get => this.isEditing.Value;
            set => this.isEditing.OnNext(value);
        }

        public IObservable<bool> IsEditingObservable => this.isEditing;
    }

    public class ContentsManager
    {
        private readonly BehaviorSubject<double> selectedFrequency = new BehaviorSubject<double>(0);

        public ContentsConfig ContentsConfig { get; } = new ContentsConfig();

        public double SelectedFrequency
        {
            get => this.selectedFrequency.Value;
            set => this.selectedFrequency.OnNext(value);
        }

        public IObservable<double> SelectedFrequencyObservable => this.selectedFrequency;
    }

    /// <summary>
    /// Stand-in for the transfer function calculation: no results without measured data.
    /// </summary>
    public class TransferFunctionsManager
    {
        private readonly Dictionary<CombinedChannel2D, PhysicalVectorComplex> results = new Dictionary<CombinedChannel2D, PhysicalVectorComplex>();

        public IObservable<bool> IsCalculatingObservable { get; } = Observable.Return(false);

        public IObservable<Shape> ShapeObservable { get; } = Observable.Never<Shape>();

        public IObservable<(PhysicalVectorComplex magnitude, PhysicalVectorComplex dB)> EnvelopesObservable { get; } =
            Observable.Return<(PhysicalVectorComplex, PhysicalVectorComplex)>((null, null));

        public PhysicalVectorComplex GetResult(CombinedChannel2D channel) => channel != null && this.results.TryGetValue(channel, out var result) ? result : null;

        public IEnumerable<Tuple<CombinedChannel2D, PhysicalVectorComplex>> GetResults(CombinedChannel2D[] channels) =>
            channels.Where(this.results.ContainsKey).Select(c => Tuple.Create(c, this.results[c]));
    }

    /// <summary>
    /// Cursor coupling between the contents.
    /// </summary>
    public class CouplingManager
    {
        public double ClockPhaseOffset { get; set; }
    }

    public class CouplingManagerViewModel : IDisposable
    {
        public CouplingManagerViewModel(CouplingManager couplingManager, NorleZo.ApplicationFramework.Undo.IUndoService undoService)
        {
            this.CouplingManager = couplingManager;
        }

        public CouplingManager CouplingManager { get; }

        public void Dispose()
        {
        }
    }

    public class LiveConnectionConfig
    {
        public bool HasLiveConnectionToProject { get; set; }
    }

    /// <summary>
    /// A modal analysis: its source data, channels, contents, coupling and page format.
    /// </summary>
    public class ModalAnalysisManager : IDisposable
    {
        private readonly BehaviorSubject<PageFormat> pageFormat = new BehaviorSubject<PageFormat>(PageFormat.Default);
        private readonly BehaviorSubject<bool> isConnected = new BehaviorSubject<bool>(false);

        public ModalAnalysisManager()
        {
            this.SourceDataValidator = new SourceDataValidator(this.RawDataValidator, this.isConnected);
        }

        public ChannelsSelectionConfig ChannelsSelectionConfig { get; } = new ChannelsSelectionConfig();

        public TransferFunctionsManager TransferFunctionsManager { get; } = new TransferFunctionsManager();

        public ContentsManager ContentsManager { get; } = new ContentsManager();

        public CouplingManager CouplingManager { get; } = new CouplingManager();

        public LiveConnectionConfig LiveConnectionConfig { get; } = new LiveConnectionConfig();

        public RawDataValidator RawDataValidator { get; } = new RawDataValidator();

        public SourceDataValidator SourceDataValidator { get; }

        public IObservable<bool> IsConnectedObservable => this.isConnected;

        public IObservable<bool> IsValidObservable => this.isConnected;

        public IObservable<bool> CanExportVideoObservable => this.isConnected;

        public PageFormat PageFormat
        {
            get => this.pageFormat.Value;
            set
            {
                if (!Equals(this.pageFormat.Value, value))
                {
                    this.pageFormat.OnNext(value);
                }
            }
        }

        public IObservable<PageFormat> PageFormatObservable => this.pageFormat;

        /// <summary>
        /// Gives the channel grid's current layout; set by the view.
        /// </summary>
        public Func<XElement> GetXGridLayout { get; set; }

        /// <summary>
        /// The channel grid's layout read from a project file.
        /// </summary>
        public XElement XGridLayout { get; set; }

        public void Dispose()
        {
            this.pageFormat.Dispose();
            this.isConnected.Dispose();
        }
    }

    /// <summary>
    /// The settings that the property page edits, as parts of one analysis.
    /// </summary>
    public class ModalAnalysisConfig
    {
        private readonly Action<PageFormat> setPageFormat;

        public ModalAnalysisConfig(IObservable<PageFormat> pageFormatObservable, Action<PageFormat> setPageFormat, ChannelsSelectionConfig channelsSelectionConfig,
                                   ContentsConfig contentsConfig, CouplingManager couplingManager)
        {
            this.PageFormatObservable = pageFormatObservable;
            this.setPageFormat = setPageFormat;
            this.ChannelsSelectionConfig = channelsSelectionConfig;
            this.ContentsConfig = contentsConfig;
            this.CouplingManager = couplingManager;
        }

        public IObservable<PageFormat> PageFormatObservable { get; }

        public ChannelsSelectionConfig ChannelsSelectionConfig { get; }

        public ContentsConfig ContentsConfig { get; }

        public CouplingManager CouplingManager { get; }

        public void SetPageFormat(PageFormat pageFormat) => this.setPageFormat(pageFormat);
    }

    /// <summary>
    /// What a modal-analysis document offers to the property pages.
    /// </summary>
    public class ModalAnalysisSelection
    {
        public ModalAnalysisSelection(ExtendedUndoService undoService, OnlineHelpTopic helpTopic, IObservable<bool> isEnabledObservable, ModalAnalysisConfig modalAnalysisConfig,
                                      ShapeAnimationVideoSettings animationVideoSettings, IObservable<Shape> shapeObservable, string file)
        {
            this.UndoService = undoService;
            this.HelpTopic = helpTopic;
            this.IsEnabledObservable = isEnabledObservable;
            this.ModalAnalysisConfig = modalAnalysisConfig;
            this.AnimationVideoSettings = animationVideoSettings;
            this.ShapeObservable = shapeObservable;
            this.File = file;
        }

        public ExtendedUndoService UndoService { get; }

        public OnlineHelpTopic HelpTopic { get; }

        public IObservable<bool> IsEnabledObservable { get; }

        public ModalAnalysisConfig ModalAnalysisConfig { get; }

        public ShapeAnimationVideoSettings AnimationVideoSettings { get; }

        public IObservable<Shape> ShapeObservable { get; }

        public string File { get; }
    }

    /// <summary>
    /// The settings page's object of a modal-analysis selection.
    /// </summary>
    public interface IModalAnalysisPage
    {
        OnlineHelpTopic HelpTopicID { get; }

        ExtendedUndoService UndoService { get; }

        IObservable<bool> IsEnabledObservable { get; }

        ModalAnalysisConfig ModalAnalysisConfig { get; }
    }

    public class ModalAnalysisPage : IModalAnalysisPage
    {
        public ModalAnalysisPage(OnlineHelpTopic helpTopicId, ExtendedUndoService undoService, IObservable<bool> isEnabledObservable, ModalAnalysisConfig modalAnalysisConfig)
        {
            this.HelpTopicID = helpTopicId;
            this.UndoService = undoService;
            this.IsEnabledObservable = isEnabledObservable;
            this.ModalAnalysisConfig = modalAnalysisConfig;
        }

        public OnlineHelpTopic HelpTopicID { get; }

        public ExtendedUndoService UndoService { get; }

        public IObservable<bool> IsEnabledObservable { get; }

        public ModalAnalysisConfig ModalAnalysisConfig { get; }
    }

    public class ShapeTableViewModel
    {
        public IObservable<Shape> SelectedShapeObservable { get; } = new BehaviorSubject<Shape>(null);

        public IObservable<string> FileExportedObservable { get; } = Observable.Never<string>();
    }

    /// <summary>
    /// View model of the contents: the presentation page of the contents grid, the 3D models, the
    /// shape table and the frequency being edited.
    /// </summary>
    public class ContentsManagerViewModel : ViewModelBase
    {
        private readonly ContentsManager contentsManager;
        private bool isEditingFrequency;

        public ContentsManagerViewModel(ContentsManager contentsManager, ExtendedUndoService undoService, OnlineHelpTopic helpTopicId, IObservable<Shape> shapeObservable,
                                        IObservable<bool> valuesAvailableObservable, Func<string> getMeasPointLibraryPath, Func<bool> isMeasPointLibraryValid,
                                        Func<string> getProjectName, Func<double> getClockPhaseOffset)
        {
            this.contentsManager = contentsManager;
            this.Presentation = new SimplePresentation(new PresentationPage(new Content[0], PageFormat.Default));
        }

        public ThreeDModelsManagerViewModel ThreeDModelsManagerViewModel { get; } = new ThreeDModelsManagerViewModel();

        public ShapeTableViewModel ShapeTableViewModel { get; } = new ShapeTableViewModel();

        public IPresentation<IPresentationPage> Presentation { get; private set; }

        public PresenterIntegration PresenterIntegration { get; } = new PresenterIntegration();

        public SimplePresenterViewModel PresenterViewModel { get; } = new SimplePresenterViewModel();

        public double SelectedFrequency
        {
            get => this.contentsManager.SelectedFrequency;
            set => this.contentsManager.SelectedFrequency = value;
        }

        public bool IsEditingFrequency
        {
            get => this.isEditingFrequency;
            set
            {
                this.isEditingFrequency = value;
                this.OnPropertyChanged(nameof(this.IsEditingFrequency));
            }
        }

        /// <summary>
        /// Lays out the contents grid as a page of placeholders.
        /// </summary>
        public void ShowPresentation(BindingManager bindingManager)
        {
            var config = this.contentsManager.ContentsConfig;
            var contents = Enumerable.Range(0, config.HorizontalCount * config.VerticalCount).Select(_ => new BindableContent());
            this.Presentation = new SimplePresentation(new PresentationPage(contents, PageFormat.Default));
        }
    }

    /// <summary>
    /// View model of the source data dialog: the measurement point library and files of the
    /// analysis.
    /// </summary>
    public class InitialSelectionViewModel : IDisposable
    {
        private readonly LiveConnectionConfig liveConnectionConfig;
        private readonly RawDataValidator rawDataValidator;
        private readonly SourceDataValidator sourceDataValidator;

        public InitialSelectionViewModel(ILog userLogger, LiveConnectionConfig liveConnectionConfig, RawDataValidator rawDataValidator,
                                         SourceDataValidator sourceDataValidator, IObserver<string> openFileForEditing)
        {
            this.liveConnectionConfig = liveConnectionConfig;
            this.rawDataValidator = rawDataValidator;
            this.sourceDataValidator = sourceDataValidator;
            this.OpenFileForEditing = openFileForEditing;
        }

        public IObserver<string> OpenFileForEditing { get; }

        public IObservable<bool> IsReloadingObservable { get; } = Observable.Never<bool>();

        public bool HasLiveConnectionToProject => this.liveConnectionConfig.HasLiveConnectionToProject;

        public bool IsValid => this.rawDataValidator.IsMeasPointLibraryValid && this.rawDataValidator.MeasurementFiles.Any();

        public IEnumerable<string> RecentFiles { get; private set; } = Enumerable.Empty<string>();

        public void Connect() => this.sourceDataValidator.Connect();

        public void UpdateRecentFileHistory<T>(IObservable<T> entriesChanged, Func<IEnumerable<string>> getEntries)
        {
            this.RecentFiles = getEntries().ToList();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The source data dialog's view.
    /// </summary>
    public class InitialAddControl : ContentControl
    {
    }
}
