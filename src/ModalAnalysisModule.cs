/*
 * Plugs the modal analysis feature into the application at startup. MEF fills the imported
 * services, and then Initialize checks licensing. Only if the modal analysis product is licensed
 * does it register the document factory, the new-project command and the file loader, plus the
 * workbook persister when a registry exists.
 */
using NorleZo.ApplicationFramework.Commands;
using NorleZo.ArtemiSuite.Commands;
using NorleZo.ArtemiSuite.Shared.Module;
using NorleZo.ArtemiSuite.Shared.Module.Commands;
using NorleZo.ArtemiSuite.ModalAnalysis.Properties;
using System.ComponentModel.Composition;

namespace NorleZo.ArtemiSuite.ModalAnalysis
{
    [Export(typeof(IModule))]
    internal sealed class ModalAnalysisModule : ModuleBase
    {
		[Import]
		private ModalAnalysisDocumentFactory modalAnalysisDocumentFactory = null;

		[Import]
		private IDocumentManager documentManager = null;

		[Import]
		private IDocumentCreation documentCreation = null;

		[Import]
		private ISharedCommandManager commandManager = null;

		[Import]
		private ILicenseQuery licenseQuery = null;

		[Import]
		private IFileLoadManager fileLoadManager = null;

		/// <summary>
		/// AllowDefault lets composition succeed without a workbook registry, in which case this
		/// stays null and no persister is registered.
		/// </summary>
		[Import(AllowDefault = true)]
		private IWorkbookPersistenceRegistry persistenceRegistry = null;

		public override void Initialize()
		{
			licenseQuery.Validate(ProductCode.ASM_00_BasicFramework);
			// Without this licence the error is logged and nothing is registered, so the module
			// contributes no documents, command or loader.
			if (!licenseQuery.IsLicensed(ProductCode.ASM_42_ModalAnalysis))
			{
				Log.Error(licenseQuery.NotLicensedMessage(ProductCode.ASM_42_ModalAnalysis));
				return;
			}

			documentCreation.RegisterFactory(modalAnalysisDocumentFactory);
			commandManager.RegisterCommand(SharedCommands.ModalAnalysis_NewProject, new NewDocumentCommand(documentManager, modalAnalysisDocumentFactory, null));
			fileLoadManager.RegisterLoader(new ModalAnalysisDocumentFileLoader(modalAnalysisDocumentFactory));

			persistenceRegistry?.RegisterDocumentPersister(new ModalAnalysisWorkbookDocumentPersister());
		}

		public override string FriendlyName => ModalAnalysis_Module_Strings.Title_ModuleName;
	}
}
