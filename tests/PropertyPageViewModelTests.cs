/*
 * Tests the property page view model that edits a modal analysis manager through undoable steps.
 * The fixture sets up two channels that share "2+Z", selects the first, and builds the view model
 * from a ModalAnalysisPage. A BehaviorSubject starting at false drives the enabled state. The
 * tests cover undo names and history for the channel choice and for the row and column counts,
 * swapping the degrees of freedom, the edit toggle, two-way page format syncing and the enabled
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.ModalAnalysis;
using NorleZo.Presentation;
using NorleZo.StructuralAnalysis.Common;
using Xunit;

namespace NorleZo.ArtemiSuite.ModalAnalysis.Tests
{
    public sealed class PropertyPageViewModelTests
    {
        private readonly ModalAnalysisManager manager = new ModalAnalysisManager();
        private readonly ExtendedUndoService undoService = new ExtendedUndoService(new UndoService());
        /// <summary>
        /// A BehaviorSubject hands its current value to each subscriber, so the view model starts
        /// disabled and then follows later OnNext calls.
        /// </summary>
        private readonly BehaviorSubject<bool> isEnabled = new BehaviorSubject<bool>(false);
        /// <summary>
        /// Both channels have "2+Z" as their second member, so after a swap it comes first in each,
        /// as the swap test checks.
        /// </summary>
        private readonly CombinedChannel2D first = new CombinedChannel2D("Ch1", new MeasPathSpec("1+X", "2+Z"));
        private readonly CombinedChannel2D second = new CombinedChannel2D("Ch2", new MeasPathSpec("3+Y", "2+Z"));
        private readonly PropertyPageViewModel viewModel;

        public PropertyPageViewModelTests()
        {
            this.manager.ChannelsSelectionConfig.ActiveChannels = new[] { this.first, this.second };
            this.manager.ChannelsSelectionConfig.SelectedChannel = this.first;
            // The config as the document's view model builds it, handed on as PropertyPageControl
            // does with a selected page.
            var config = new ModalAnalysisConfig(this.manager.PageFormatObservable, p => this.manager.PageFormat = p, this.manager.ChannelsSelectionConfig,
                                                 this.manager.ContentsManager.ContentsConfig, this.manager.CouplingManager);
            IModalAnalysisPage page = new ModalAnalysisPage(Globalization.OnlineHelpTopic.ArtemiSuite_ModalAnalysis, this.undoService, this.isEnabled, config);
            // The view model is built from the page's own properties, so the test sees exactly
            // what the page exposes.
            this.viewModel = new PropertyPageViewModel(page.UndoService, page.IsEnabledObservable, page.ModalAnalysisConfig);
        }

        [Fact]
        public void ChoosingASourceChannelUndoesAsOneNamedStep()
        {
            // The first channel notification, on subscribing, records nothing.
            Assert.False(this.undoService.IsDirty);

            // The setter writes through to the manager's channel config and records one undo step
            // named after the "Source Channel" label.
            this.viewModel.SelectedChannel = this.second;

            Assert.Same(this.second, this.manager.ChannelsSelectionConfig.SelectedChannel);
            Assert.Equal("Value of Source Channel changed", this.undoService.UndoName);
            Assert.True(this.undoService.Undo());
            Assert.Same(this.first, this.viewModel.SelectedChannel);
            // A second undo fails because the history holds only this one step.
            Assert.False(this.undoService.Undo());
            Assert.True(this.undoService.Redo());
            Assert.Same(this.second, this.viewModel.SelectedChannel);
        }

        [Fact]
        public void RowsAndColumnsChangeTheConfigAndUndoToTheOldCount()
        {
            var contents = this.manager.ContentsManager.ContentsConfig;
            var changed = new List<string>();
            this.viewModel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // The undo names show that ContentsHorizontalCount is labelled "Number of Rows" and
            // ContentsVerticalCount is labelled "Number of Columns".
            this.viewModel.ContentsHorizontalCount = 3;
            Assert.Equal(3, contents.HorizontalCount);
            Assert.Equal("Value of Number of Rows changed", this.undoService.UndoName);

            this.viewModel.ContentsVerticalCount = 2;
            Assert.Equal(2, contents.VerticalCount);
            Assert.Equal("Value of Number of Columns changed", this.undoService.UndoName);
            // PropertyChanged fires once per setter, in the order the setters ran.
            Assert.Equal(new[] { "ContentsHorizontalCount", "ContentsVerticalCount" }, changed);

            // Undo runs in reverse: the columns go back to 1 first, then the rows, and 1 is the
            // starting count of both.
            Assert.True(this.undoService.Undo());
            Assert.Equal(1, contents.VerticalCount);
            Assert.Equal(3, contents.HorizontalCount);
            Assert.True(this.undoService.Undo());
            Assert.Equal(1, contents.HorizontalCount);
            Assert.False(this.undoService.Undo());
        }

        [Fact]
        public void SwappingTheDegreesOfFreedomKeepsTheChannelsAndTheUndoHistory()
        {
            // The column change leaves a known last undo name; Reset clears the dirty flag, and
            // the swap must leave both as they are.
            this.viewModel.ContentsVerticalCount = 2;
            this.undoService.Reset();

            // Each channel's members are reversed in place, so 1+X,2+Z becomes 2+Z/1+X, while the
            // channel objects and the selection stay the same.
            this.viewModel.SwapMeasPathSpecMembers.Execute();

            Assert.Equal(new[] { "2+Z/1+X", "2+Z/3+Y" }, this.viewModel.ActiveChannels.Select(c => c.MeasPathSpec.ToString()));
            Assert.Same(this.first, this.viewModel.SelectedChannel);
            Assert.Equal("2+Z/1+X", this.viewModel.SelectedChannel.MeasPathSpec.ToString());
            Assert.Equal("Value of Number of Columns changed", this.undoService.UndoName);
            // The swap records no undo step and leaves the document clean.
            Assert.False(this.undoService.IsDirty);
        }

        [Fact]
        public void EditModusTogglesTheEditMode()
        {
            // Each Execute flips IsEditing on the contents config, and IsEditingContents follows
            // it.
            this.viewModel.EditModus.Execute();
            Assert.True(this.manager.ContentsManager.ContentsConfig.IsEditing);
            Assert.True(this.viewModel.IsEditingContents);

            this.viewModel.EditModus.Execute();
            Assert.False(this.manager.ContentsManager.ContentsConfig.IsEditing);
        }

        [Fact]
        public void PageFormatsReachConfigAndPageFormatViewModelWithoutLoop()
        {
            var formats = new List<PageFormat>();
            // Subscribing first delivers the current value, PageFormat.Default, as the expected
            // list shows.
            this.manager.PageFormatObservable.Subscribe(formats.Add);
            var chosen = new PageFormat(794, 1123, 38, 38, 38, 38);
            // Two different formats make each direction of the sync visible.
            var set = new PageFormat(1123, 794, 0, 0, 0, 0);

            this.viewModel.PageFormatViewModel.CurrentPageFormat = chosen;
            Assert.Equal(chosen, this.manager.PageFormat);

            this.manager.PageFormat = set;
            Assert.Equal(set, this.viewModel.PageFormatViewModel.CurrentPageFormat);
            // Each format arrives once, so the manager's change reaches the view model without
            // being written back to the manager again.
            Assert.Equal(new[] { PageFormat.Default, chosen, set }, formats);
        }

        [Fact]
        public void EnabledObservableSetsIsEnabled()
        {
            // Starts false, taken from the BehaviorSubject's initial value.
            Assert.False(this.viewModel.IsEnabled);

            this.isEnabled.OnNext(true);

            Assert.True(this.viewModel.IsEnabled);
        }
    }
}
