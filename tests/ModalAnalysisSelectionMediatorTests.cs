/*
 * Tests how the selection mediator splits a modal analysis selection into property pages. A
 * selection may carry any of three parts: the config, the video settings and the shape stream. The
 * mediator is expected to yield a settings page, a video settings selection and a shape selection,
 * in that order, for whichever parts are present. Every page it yields goes into the SubObject
 * group, and any other object goes into the Object group.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.Globalization;
using NorleZo.ModalAnalysis;
using NorleZo.PropertyPages;
using NorleZo.StructuralAnalysis.Common;
using NorleZo.StructuralAnalysis.Shape;
using NorleZo.ThreeDModel;
using Xunit;

namespace NorleZo.ArtemiSuite.ModalAnalysis.Tests
{
    public sealed class ModalAnalysisSelectionMediatorTests
    {
        private readonly ModalAnalysisSelectionMediator mediator = new ModalAnalysisSelectionMediator();
        private readonly ExtendedUndoService undoService = new ExtendedUndoService(new UndoService());
        /// <summary>
        /// Observable.Return emits true once; the tests only check that this same instance reaches
        /// the page.
        /// </summary>
        private readonly IObservable<bool> isEnabled = Observable.Return(true);
        private readonly ModalAnalysisConfig config;

        public ModalAnalysisSelectionMediatorTests()
        {
            var manager = new ModalAnalysisManager();
            // The setter lambda writes page formats back into this test's manager.
            this.config = new ModalAnalysisConfig(manager.PageFormatObservable, p => manager.PageFormat = p, manager.ChannelsSelectionConfig,
                                                  manager.ContentsManager.ContentsConfig, manager.CouplingManager);
        }

        private ModalAnalysisSelection selection(ModalAnalysisConfig config, ShapeAnimationVideoSettings settings, IObservable<Shape> shapes)
        {
            // Passing null for config, settings or shapes leaves that part out of the selection.
            return new ModalAnalysisSelection(this.undoService, OnlineHelpTopic.ArtemiSuite_ModalAnalysis, this.isEnabled, config, settings, shapes, "a.hdf");
        }

        [Fact]
        public void SelectionWithAllPartsGivesTheThreePagesInOrder()
        {
            // Observable.Never gives a shape stream that exists but emits nothing, which is enough
            // for the shape page to be produced.
            var pages = this.mediator.FindSubObjects(this.selection(this.config, new ShapeAnimationVideoSettings(), Observable.Never<Shape>())).ToList();

            Assert.Equal(3, pages.Count);
            var settingsPage = Assert.IsAssignableFrom<IModalAnalysisPage>(pages[0]);
            // Assert.Same shows the settings page hands on the very config, undo service and
            // enabled stream it was given.
            Assert.Same(this.config, settingsPage.ModalAnalysisConfig);
            Assert.Same(this.undoService, settingsPage.UndoService);
            Assert.Same(this.isEnabled, settingsPage.IsEnabledObservable);
            Assert.IsType<ShapeAnimationVideoSettingsSelection>(pages[1]);
            Assert.IsType<ShapeSelection>(pages[2]);
        }

        [Fact]
        public void SelectionGivesOnlyThePagesOfItsParts()
        {
            // With only video settings present, the result is a single page of that type.
            var pages = this.mediator.FindSubObjects(this.selection(null, new ShapeAnimationVideoSettings(), null)).ToList();
            Assert.IsType<ShapeAnimationVideoSettingsSelection>(Assert.Single(pages));

            // A selection with no parts yields no pages at all.
            Assert.Empty(this.mediator.FindSubObjects(this.selection(null, null, null)));
        }

        [Fact]
        public void PagesGoIntoTheSubObjectGroupAndOtherObjectsToTheBaseGroup()
        {
            var pages = this.mediator.FindSubObjects(this.selection(this.config, new ShapeAnimationVideoSettings(), Observable.Never<Shape>()));

            Assert.All(pages, page => Assert.Equal(PropertyPageGroups.SubObject, this.mediator.GetGroup(page)));
            // An object that is not a page falls back to the Object group.
            Assert.Equal(PropertyPageGroups.Object, this.mediator.GetGroup(new object()));
        }
    }
}
