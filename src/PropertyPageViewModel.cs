/*
 * View model for a property page that exposes modal analysis configuration values to bindings and
 * records their changes with the undo service. The constructor subscribes to the config's
 * observables, turning each notification into a property change notification, and links the page
 * format view model and the config in both directions. All subscriptions are held in one composite
 * disposable, which OnDispose frees along with the two child view models. Setters for the selected
 * channel and the row and column counts wrap the config change in an undo accumulation block, so
 * each becomes one named undo step. When undoService is null, changes are applied without any undo
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.ModalAnalysis;
using NorleZo.Presentation;
using NorleZo.Presentation.UI;
using NorleZo.StructuralAnalysis.Common;
using NorleZo.UI.Framework.Infrastructure;
using ObservableExtensions = System.ObservableExtensions;

namespace NorleZo.ArtemiSuite.ModalAnalysis
{
    public sealed class PropertyPageViewModel : ViewModelBase
    {
        private readonly ExtendedUndoService undoService;
        private readonly ModalAnalysisConfig modalAnalysisConfig;
        private readonly IDisposable disposables;
        /// <summary>
        /// Last channel seen by the selection observable, used as the old value of the undo action;
        /// null until the first notification.
        /// </summary>
        private CombinedChannel2D previousSelectedChannel = null;

        public PropertyPageViewModel(ExtendedUndoService undoService, IObservable<bool> isEnabledObservable, ModalAnalysisConfig modalAnalysisConfig)
        {
            this.undoService                = undoService;
            this.modalAnalysisConfig        = modalAnalysisConfig;

            // Only flips the config flag; the IsEditingObservable subscription below raises the
            // property change.
            EditModus                       = new RelayCommand(delegate
                                              {
                                                  IsEditingContents = !IsEditingContents;
                                              });

            SwapMeasPathSpecMembers         = new RelayCommand(() => modalAnalysisConfig.ChannelsSelectionConfig.SwapMeasPathSpecMembers());

            CouplingManagerViewModel        = new CouplingManagerViewModel(this.modalAnalysisConfig.CouplingManager, undoService);
            PageFormatViewModel             = new PageFormatViewModel(supportsLandscape: true, supportsPortrait: true, undoService: undoService);

            var cd = new System.Reactive.Disposables.CompositeDisposable();

            // IsEnabled is set only here, so it stays false until the observable first emits.
            cd.Add(isEnabledObservable.Subscribe(
                delegate(bool value)
                {
                    IsEnabled = value;
                    OnPropertyChanged(nameof(IsEnabled));
                }
            ));

            cd.Add(modalAnalysisConfig.ChannelsSelectionConfig.ActiveChannelsObservable.Subscribe(
                delegate
                {
                    OnPropertyChanged(nameof(ActiveChannels));
                }
            ));

            cd.Add (modalAnalysisConfig.ChannelsSelectionConfig.SelectedChannelObservable.Subscribe(
                delegate
                {
                    // The first notification, or one that repeats the same instance, only seeds
                    // previousSelectedChannel; a real change records the old and new channel on
                    // ChannelsSelectionConfig. If this fires while the SelectedChannel setter
                    // runs, the action falls inside that setter's accumulation block.
                    if (!ReferenceEquals(previousSelectedChannel, SelectedChannel) && previousSelectedChannel != null)
                    {
                        undoService?.AddAction( new PropertyChangedAction(
                                                    nameof(ChannelsSelectionConfig.SelectedChannel),
                                                    modalAnalysisConfig.ChannelsSelectionConfig,
                                                    previousSelectedChannel,
                                                    SelectedChannel));
                    }

                    previousSelectedChannel = SelectedChannel;
                    OnPropertyChanged(nameof(SelectedChannel));
                }
            ));

            // Page format edits flow to the config through SetPageFormat, and the next
            // subscription pushes config changes back into the page format view model.
            cd.Add (ObservableExtensions.Subscribe(PageFormatViewModel.PageFormatChanged, modalAnalysisConfig.SetPageFormat));

            cd.Add(modalAnalysisConfig.PageFormatObservable.Subscribe(delegate(PageFormat pageFormat)
                                                                      {
                                                                          PageFormatViewModel.CurrentPageFormat = pageFormat;
                                                                      }
                                                                      ));
            // The emitted value is ignored; bindings re-read the count through the getter, which
            // reads the config.
            cd.Add(modalAnalysisConfig.ContentsConfig.HorizontalCountObservable.Subscribe(delegate(int i)
                                                                                          {
                                                                                              OnPropertyChanged(nameof(ContentsHorizontalCount));
                                                                                          }
                                                                                          ));
            cd.Add(modalAnalysisConfig.ContentsConfig.VerticalCountObservable.Subscribe(delegate (int i)
                                                                           {
                                                                               OnPropertyChanged(nameof(ContentsVerticalCount));
                                                                           }
                                                                                          ));
            cd.Add(modalAnalysisConfig.ContentsConfig.IsEditingObservable.Subscribe(delegate(bool i)
                                                                                    {
                                                                                        OnPropertyChanged(nameof(IsEditingContents));
                                                                                    }
                                                                                    ));
            disposables = cd;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Subscriptions are disposed first, so config notifications stop reaching this object
            // before the child view models are released.
            disposables.Dispose();
            CouplingManagerViewModel.Dispose();
            PageFormatViewModel.Dispose();
        }

        public RelayCommand EditModus { get; }
        public RelayCommand SwapMeasPathSpecMembers { get; }
        public IEnumerable<CombinedChannel2D> ActiveChannels => modalAnalysisConfig.ChannelsSelectionConfig.ActiveChannels;
        public CouplingManagerViewModel CouplingManagerViewModel { get; }
        public PageFormatViewModel PageFormatViewModel { get; }
        public bool IsEnabled { get; private set; }

        public CombinedChannel2D SelectedChannel
        {
            get => modalAnalysisConfig.ChannelsSelectionConfig.SelectedChannel;
            set
            {
                undoService?.StartAccumulatingActions();
                // No undo action is added here; it comes from the SelectedChannelObservable
                // subscription, and this block only names the step with the source channel label.
                modalAnalysisConfig.ChannelsSelectionConfig.SelectedChannel = value; 
                undoService?.StopAccumulatingActions(string.Format(Properties.ModalAnalysis_Module_Strings.Descr_UndoAction_ValueOf0Changed, Properties.ModalAnalysis_Module_Strings.Label_SourceChannel), true);
            }
        }

        public bool IsEditingContents
        {
            get => modalAnalysisConfig.ContentsConfig.IsEditing;
            set => modalAnalysisConfig.ContentsConfig.IsEditing = value;
        }

        public int ContentsHorizontalCount
        {
            get => modalAnalysisConfig.ContentsConfig.HorizontalCount;
            set
            {
                undoService?.StartAccumulatingActions();
                // The old value is read before assignment so the undo action can restore it. For
                // example, changing 2 to 3 records HorizontalCount 2 to 3 under a step named with
                // the number-of-rows label.
                var oldHorizontalCount = ContentsHorizontalCount;
                modalAnalysisConfig.ContentsConfig.HorizontalCount = value;
                undoService?.AddAction(new PropertyChangedAction(nameof(modalAnalysisConfig.ContentsConfig.HorizontalCount), modalAnalysisConfig.ContentsConfig, oldHorizontalCount, value));
                undoService?.StopAccumulatingActions(string.Format(Properties.ModalAnalysis_Module_Strings.Descr_UndoAction_ValueOf0Changed,
                                                                   Properties.ModalAnalysis_Module_Strings.Label_NumberOfRows), true);
            }
        }

        public int ContentsVerticalCount
        {
            get => modalAnalysisConfig.ContentsConfig.VerticalCount;
            set
            {
                undoService?.StartAccumulatingActions();
                // Same pattern as ContentsHorizontalCount, but the step is named with the
                // number-of-columns label.
                var oldVerticalCount = ContentsVerticalCount;
                modalAnalysisConfig.ContentsConfig.VerticalCount = value;
                undoService?.AddAction(new PropertyChangedAction(nameof(modalAnalysisConfig.ContentsConfig.VerticalCount), modalAnalysisConfig.ContentsConfig, oldVerticalCount, value));
                undoService?.StopAccumulatingActions(string.Format(Properties.ModalAnalysis_Module_Strings.Descr_UndoAction_ValueOf0Changed, 
                                                                   Properties.ModalAnalysis_Module_Strings.Label_NumberOfColumns), true);
            }
        }
    }
}
