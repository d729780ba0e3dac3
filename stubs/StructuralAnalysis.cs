// Stand-in for the NorleZo structural-analysis libraries (NorleZo.StructuralAnalysis.*,
// NorleZo.ThreeDModel, NorleZo.MeasuringSetup.Sensors, NorleZo.BaseTypes): channels and their
// selection, the extended undo service, shapes, measurement points and the 3D animation's video
// settings. Channel selection and undo work for real; 3D views and video export are plain.
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Controls;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.Globalization;
using NorleZo.MeasuringSetup.Sensors;
using NorleZo.UI.Framework.Infrastructure;

namespace NorleZo.BaseTypes
{
    public static class Observer
    {
        /// <summary>
        /// Hides the identity of an observer, so that a subject is handed on only as an observer.
        /// </summary>
        public static IObserver<T> AsObserver<T>(IObserver<T> observer) => System.Reactive.Observer.AsObserver(observer);
    }
}

namespace NorleZo.MeasuringSetup.Sensors
{
    public interface IMeasGroup
    {
        string Name { get; }
    }

    public class MeasGroup : IMeasGroup
    {
        public MeasGroup(string name)
        {
            this.Name = name;
        }

        public static MeasGroup DefaultGroup { get; } = new MeasGroup("Default");

        public string Name { get; }
    }

    /// <summary>
    /// A numbered measurement point, maybe in a group.
    /// </summary>
    public class MeasPoint
    {
        private readonly int number;
        private readonly IMeasGroup group;

        public MeasPoint(int number, IMeasGroup group)
        {
            this.number = number;
            this.group = group;
        }

        public int GetNumber() => this.number;

        public bool HasGroup() => this.group != null;

        public IMeasGroup GetGroup() => this.group;
    }
}

namespace NorleZo.ThreeDModel
{
    public class ThreeDSkeletonModel
    {
        public List<MeasPoint> MeasurablePoints { get; } = new List<MeasPoint>();
    }

    /// <summary>
    /// A measurement point library: the 3D model and its measurable points. Reading the library
    /// format is not part of this stand-in, so a library has no points.
    /// </summary>
    public class MeasPointLibrary
    {
        public ThreeDSkeletonModel ThreeDSkeletonModel { get; } = new ThreeDSkeletonModel();

        public IEnumerable<MeasPoint> MeasurablePoints => this.ThreeDSkeletonModel.MeasurablePoints;
    }

    public class ShapeAnimationVideoSettings
    {
    }

    /// <summary>
    /// The property-page object of the animation's video settings.
    /// </summary>
    public class ShapeAnimationVideoSettingsSelection
    {
        public ShapeAnimationVideoSettingsSelection(ShapeAnimationVideoSettings settings, OnlineHelpTopic helpTopic, IObservable<bool> isEnabledObservable, IUndoService undoService)
        {
            this.Settings = settings;
            this.HelpTopic = helpTopic;
            this.IsEnabledObservable = isEnabledObservable;
            this.UndoService = undoService;
        }

        public ShapeAnimationVideoSettings Settings { get; }

        public OnlineHelpTopic HelpTopic { get; }

        public IObservable<bool> IsEnabledObservable { get; }

        public IUndoService UndoService { get; }
    }

    /// <summary>
    /// Stand-in for the video export of the animations: no video is rendered.
    /// </summary>
    public class AnimationVideoExporter
    {
        private readonly BehaviorSubject<bool> isExportRunning = new BehaviorSubject<bool>(false);
        private readonly Subject<double> exportProgress = new Subject<double>();

        public IObservable<bool> IsExportRunningObservable => this.isExportRunning;

        public IObservable<double> ExportProgressObservable => this.exportProgress;

        public IObservable<string> VideoExportedObservable { get; } = Observable.Never<string>();

        public void ExportAll()
        {
            this.isExportRunning.OnNext(true);
            this.exportProgress.OnNext(100);
            this.isExportRunning.OnNext(false);
        }
    }

    public class ThreeDModelsManagerViewModel
    {
        public ThreeDModelsManagerViewModel()
        {
            this.ExportAllVideos = new RelayCommand(this.AnimationVideoExporter.ExportAll);
        }

        public ShapeAnimationVideoSettings ShapeAnimationVideoSettings { get; } = new ShapeAnimationVideoSettings();

        public AnimationVideoExporter AnimationVideoExporter { get; } = new AnimationVideoExporter();

        public RelayCommand ExportAllVideos { get; }
    }
}

namespace NorleZo.StructuralAnalysis.Shape
{
    /// <summary>
    /// A mode shape of the structure at one frequency.
    /// </summary>
    public class Shape
    {
        public Shape(double frequency)
        {
            this.Frequency = frequency;
        }

        public double Frequency { get; }
    }

    /// <summary>
    /// The property-page object of the selected shape.
    /// </summary>
    public class ShapeSelection
    {
        public ShapeSelection(IObservable<Shape> shapeObservable, OnlineHelpTopic helpTopic)
        {
            this.ShapeObservable = shapeObservable;
            this.HelpTopic = helpTopic;
        }

        public IObservable<Shape> ShapeObservable { get; }

        public OnlineHelpTopic HelpTopic { get; }
    }
}

namespace NorleZo.StructuralAnalysis.Common
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }

    /// <summary>
    /// The path of a transfer function: its response and its reference degree of freedom.
    /// </summary>
    public class MeasPathSpec
    {
        public MeasPathSpec(string response, string reference)
        {
            this.Response = response;
            this.Reference = reference;
        }

        public string Response { get; }

        public string Reference { get; }

        public MeasPathSpec Swapped() => new MeasPathSpec(this.Reference, this.Response);

        public override string ToString() => $"{this.Response}/{this.Reference}";
    }

    /// <summary>
    /// A 2D channel: a transfer function between two degrees of freedom.
    /// </summary>
    public class CombinedChannel2D
    {
        public CombinedChannel2D(string identifier, MeasPathSpec measPathSpec)
        {
            this.Identifier = identifier;
            this.MeasPathSpec = measPathSpec;
        }

        public string Identifier { get; }

        public MeasPathSpec MeasPathSpec { get; internal set; }
    }

    /// <summary>
    /// The active channels and the one selected among them.
    /// </summary>
    public class ChannelsSelectionConfig
    {
        private readonly BehaviorSubject<CombinedChannel2D[]> activeChannels = new BehaviorSubject<CombinedChannel2D[]>(new CombinedChannel2D[0]);
        private readonly BehaviorSubject<CombinedChannel2D> selectedChannel = new BehaviorSubject<CombinedChannel2D>(null);

        public Func<CombinedChannel2D[]> GetAllActiveChannels { get; set; }

        public CombinedChannel2D[] ActiveChannels
        {
            get => this.activeChannels.Value;
            set => this.activeChannels.OnNext(value);
        }

        public IObservable<CombinedChannel2D[]> ActiveChannelsObservable => this.activeChannels;

        public CombinedChannel2D SelectedChannel
        {
            get => this.selectedChannel.Value;
            set
            {
                if (!ReferenceEquals(this.selectedChannel.Value, value))
                {
                    this.selectedChannel.OnNext(value);
                }
            }
        }

        public IObservable<CombinedChannel2D> SelectedChannelObservable => this.selectedChannel;

        /// <summary>
        /// Swaps response and reference of every active channel in place, then notifies the same
        /// channels again.
        /// </summary>
        public void SwapMeasPathSpecMembers()
        {
            this.ActiveChannels.ForEach(c => c.MeasPathSpec = c.MeasPathSpec.Swapped());
            this.activeChannels.OnNext(this.ActiveChannels);
            this.selectedChannel.OnNext(this.SelectedChannel);
        }
    }

    /// <summary>
    /// View model of the channel list: the channels of the chosen measurement file.
    /// </summary>
    public class Channels2DSelectionViewModel : IDisposable
    {
        private readonly ChannelsSelectionConfig config;
        private readonly BehaviorSubject<string> selectedFile = new BehaviorSubject<string>(null);

        public Channels2DSelectionViewModel(IUndoService undoService, ChannelsSelectionConfig config, Func<int, IMeasGroup> getGroup)
        {
            this.config = config;
        }

        public IObservable<string> SelectedFileObservable => this.selectedFile;

        public CombinedChannel2D[] GetAllActiveChannels() => this.config.ActiveChannels;

        public void Dispose() => this.selectedFile.OnCompleted();
    }

    /// <summary>
    /// The panel beside a dialog's content.
    /// </summary>
    public class DialogSupplementaryControl : ContentControl
    {
    }

    /// <summary>
    /// An undo service that can ignore actions, for loading, and gather several actions into one
    /// named step.
    /// </summary>
    public class ExtendedUndoService : IUndoService, IDisposable
    {
        private readonly IUndoService undoService;
        private int ignoreCount;
        private int accumulationDepth;
        private List<IUndoAction> accumulatedActions;

        public ExtendedUndoService(IUndoService undoService)
        {
            this.undoService = undoService;
        }

        public bool IsDirty => this.undoService.IsDirty;

        public IObservable<bool> DirtyStateChanged => this.undoService.DirtyStateChanged;

        public string UndoName => this.undoService.UndoName;

        public void AddAction(IUndoAction action, string name = null)
        {
            if (this.ignoreCount > 0)
            {
                return;
            }

            if (this.accumulatedActions != null)
            {
                this.accumulatedActions.Add(action);
                return;
            }

            this.undoService.AddAction(action, name);
        }

        public void StartIgnoringActions() => this.ignoreCount++;

        public void StopIgnoringActions() => this.ignoreCount = Math.Max(0, this.ignoreCount - 1);

        public void StartAccumulatingActions()
        {
            if (this.accumulationDepth++ == 0)
            {
                this.accumulatedActions = new List<IUndoAction>();
            }
        }

        /// <summary>
        /// Ends the outermost gathering and adds its actions as one step with the name.
        /// </summary>
        public void StopAccumulatingActions(string name, bool skipIfEmpty)
        {
            if (this.accumulationDepth == 0 || --this.accumulationDepth > 0)
            {
                return;
            }

            var actions = this.accumulatedActions;
            this.accumulatedActions = null;
            if (actions.Count > 0 || !skipIfEmpty)
            {
                this.AddAction(new CompositeUndoAction(actions), name);
            }
        }

        public bool Undo() => this.undoService.Undo();

        public bool Redo() => this.undoService.Redo();

        public void SetDirty() => this.undoService.SetDirty();

        public void Reset() => this.undoService.Reset();

        public void Clear() => this.undoService.Clear();

        public void Dispose()
        {
            this.accumulatedActions = null;
        }

        private sealed class CompositeUndoAction : IUndoAction
        {
            private readonly List<IUndoAction> actions;

            public CompositeUndoAction(List<IUndoAction> actions)
            {
                this.actions = actions;
            }

            public void Undo()
            {
                for (int i = this.actions.Count - 1; i >= 0; i--)
                {
                    this.actions[i].Undo();
                }
            }

            public void Redo() => this.actions.ForEach(a => a.Redo());
        }
    }
}
