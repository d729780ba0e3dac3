/*
 * Builds one MEF container over two assemblies, lets each exported module register itself through
 * Initialize, and then prints what the shared services collected. The services are exported
 * without a creation policy, so each importer gets the same instance, and the lists printed at the
 * end are the ones the modules filled. The printing must therefore come after the initialize loop.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using log4net.Config;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.ArtemiSuite;
using NorleZo.ArtemiSuite.Commands;
using NorleZo.ArtemiSuite.Shared.Module;

namespace NorleZo.ArtemiSuite.ModalAnalysis.Example
{
    /// <summary>
    /// The host's part and no more: composes the module's assembly with the host stand-ins, calls
    /// Initialize on each module and prints what was registered, or the licence refusal.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The document manager opens WPF windows, which need a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // Sends log4net output to the console before any module or progress entry logs.
            BasicConfigurator.Configure();

            var catalog = new AggregateCatalog(new AssemblyCatalog(typeof(IModule).Assembly),
                                               new AssemblyCatalog(typeof(ModalAnalysisPersistenceHandler).Assembly));
            using (var container = new CompositionContainer(catalog))
            {
                // The document manager imports an ICompositionService, and composing it fails
                // without this export.
                container.ComposeExportedValue<ICompositionService>(container);

                foreach (var module in container.GetExportedValues<IModule>())
                {
                    Console.WriteLine($"Initializing module '{module.FriendlyName}'");
                    module.Initialize();
                }

                // GetExportedValue throws unless exactly one export matches, and the casts reach
                // the lists that the interfaces do not expose.
                var documentCreation = (DocumentCreation)container.GetExportedValue<IDocumentCreation>();
                var commandManager = (SharedCommandManager)container.GetExportedValue<ISharedCommandManager>();
                var fileLoadManager = (FileLoadManager)container.GetExportedValue<IFileLoadManager>();
                var persistenceRegistry = (WorkbookPersistenceRegistry)container.GetExportedValue<IWorkbookPersistenceRegistry>();

                Console.WriteLine($"Document factories: {string.Join(", ", documentCreation.Factories.Select(f => f.Metadata.DocumentType))}");
                Console.WriteLine($"Commands: {string.Join(", ", commandManager.Commands.Keys)}");
                Console.WriteLine($"File loaders: {string.Join(", ", fileLoadManager.Loaders.Select(l => l.StarredExtension))}");
                Console.WriteLine($"Workbook persisters: {string.Join(", ", persistenceRegistry.Persisters.Select(p => p.Id))}");
            }
        }
    }
}
