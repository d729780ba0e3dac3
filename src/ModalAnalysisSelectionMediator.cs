/*
 * Splits a modal analysis selection into property-page sub-objects and puts each of them in the
 * SubObject group. FindSubObjects yields them lazily and in order: a settings page, then video
 * settings, then a shape selection. Each one appears only when its source in the selection is not
 * null.
 */
using NorleZo.ArtemiSuite.Shared.Document;
using NorleZo.ModalAnalysis;
using NorleZo.PropertyPages;
using NorleZo.ThreeDModel;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NorleZo.StructuralAnalysis.Shape;

namespace NorleZo.ArtemiSuite.ModalAnalysis
{
    [ExportCompositionMediator(typeof(ModalAnalysisSelection))]
    public class ModalAnalysisSelectionMediator : CompositionMediator<ModalAnalysisSelection>
    {
		public override IEnumerable<object> FindSubObjects(ModalAnalysisSelection selection)
		{
			if (selection.ModalAnalysisConfig != null)
			{
				yield return new ModalAnalysisPage(selection.HelpTopic, selection.UndoService, selection.IsEnabledObservable, selection.ModalAnalysisConfig);
			}

			if (selection.AnimationVideoSettings != null)
			{
				yield return new ShapeAnimationVideoSettingsSelection(selection.AnimationVideoSettings, selection.HelpTopic, selection.IsEnabledObservable, selection.UndoService);
			}

			if (selection.ShapeObservable != null)
			{
				yield return new ShapeSelection(selection.ShapeObservable, selection.HelpTopic);
			}
		}

		/// <summary>
		/// Types not listed here fall back to the base grouping. The first check matches the
		/// IModalAnalysisPage interface rather than a concrete page class.
		/// </summary>
		public override PropertyPageGroups GetGroup(object subObject)
        {
			if (subObject is IModalAnalysisPage)
			{
				return PropertyPageGroups.SubObject;
			}

			if (subObject is ShapeAnimationVideoSettingsSelection)
			{
				return PropertyPageGroups.SubObject;
			}

			if (subObject is ShapeSelection)
			{
				return PropertyPageGroups.SubObject;
			}

			return base.GetGroup(subObject);
		}
    }
}
