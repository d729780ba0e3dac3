// Stand-in for the host suite's module API (NorleZo.ArtemiSuite.*): documents, modules, licences,
// commands, file loading and workbooks. The services that a module imports are exported here so
// that MEF composes a module; each keeps what is registered with it, and the document manager does
// for a document what the host does (imports, Initialize, View, life cycle) and no more. The progress
// creator does in text what the host's progress bar does: it logs each entry through log4net. The
// licence service is a licence server's stand-in: it refuses every product.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using log4net;
using NorleZo.ApplicationFramework;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.ApplicationFramework.Documents;
using NorleZo.ApplicationFramework.Shared;
using NorleZo.ApplicationFramework.UI;

namespace NorleZo.ArtemiSuite
{
    /// <summary>
    /// A document of the host: its identity, name and view.
    /// </summary>
    public interface IDocument : IDocumentLifeCycle, IShellAreaLifeCycle
    {
        string Id { get; set; }

        string FactoryId { get; }

        string DocumentName { get; set; }

        IObservable<string> DocumentNameChanged { get; }

        System.Windows.Media.ImageSource Image16 { get; }

        FrameworkElement View { get; }

        void Initialize();
    }

    /// <summary>
    /// Saves a document and reports its file path and dirty state.
    /// </summary>
    public interface IPersistenceHandler
    {
        IObservable<Unit> Saving { get; }

        IObservable<Unit> Saved { get; }

        IObservable<string> FilePathChanged { get; }

        IObservable<bool> DirtyStateChanged { get; }

        string ContentName { get; }

        bool HasFile { get; }

        bool IsDirty { get; }

        string FilePath { get; }

        bool Save();

        bool SaveAs();

        bool SaveAs(string filePathWithoutExtension);
    }

    public interface IPersistenceProvider
    {
        IPersistenceHandler PersistenceHandler { get; }
    }

    public enum WorkbookDocumentPersistenceMode
    {
        AsReference,
        AsInclude
    }

    public class IncludeName
    {
        public IncludeName(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// A file of a document that a workbook can take in with it.
    /// </summary>
    public class AvailableInclude
    {
        public AvailableInclude(string id, IncludeName name, string path, System.Windows.Media.ImageSource image, bool isMandatory)
        {
            this.Id = id;
            this.Name = name;
            this.Path = path;
            this.Image = image;
            this.IsMandatory = isMandatory;
        }

        public string Id { get; }

        public IncludeName Name { get; }

        public string Path { get; }

        public System.Windows.Media.ImageSource Image { get; }

        public bool IsMandatory { get; }
    }

    /// <summary>
    /// An include after the workbook has copied it: the new path of its file.
    /// </summary>
    public class RealizedInclude
    {
        public RealizedInclude(AvailableInclude include, string newPath)
        {
            this.Include = include;
            this.NewPath = newPath;
        }

        public AvailableInclude Include { get; }

        public string NewPath { get; }
    }

    /// <summary>
    /// Where a workbook keeps the files of one document.
    /// </summary>
    public interface IWorkbookDocumentContext
    {
        object WorkbookContext { get; }

        string GetFilePath(string fileName);
    }

    /// <summary>
    /// What a workbook stores of a document: its file paths and a memento.
    /// </summary>
    public class PersistenceInfo
    {
        public PersistenceInfo(string path, XElement memento)
        {
            this.Paths = new[] { path };
            this.Memento = memento;
        }

        public IEnumerable<string> Paths { get; }

        public XElement Memento { get; }
    }

    public interface IWorkbookDocumentPersister
    {
        string Id { get; }

        IEnumerable<AvailableInclude> GetAvailableIncludes(IDocument document);

        IEnumerable<WorkbookDocumentPersistenceMode> GetAvailablePersistenceModes(IDocument document);

        PersistenceInfo PersistAsInclude(IDocument document, IWorkbookDocumentContext documentContext, IEnumerable<RealizedInclude> realizedIncludes);

        PersistenceInfo PersistAsReference(IDocument document);

        IDocument RestoreFromInclude(PersistenceInfo info, IWorkbookDocumentContext documentContext);

        IDocument RestoreFromReference(PersistenceInfo info);
    }

    public interface IWorkbookPersistenceRegistry
    {
        void RegisterDocumentPersister(IWorkbookDocumentPersister persister);
    }

    [Export(typeof(IWorkbookPersistenceRegistry))]
    public class WorkbookPersistenceRegistry : IWorkbookPersistenceRegistry
    {
        public List<IWorkbookDocumentPersister> Persisters { get; } = new List<IWorkbookDocumentPersister>();

        public void RegisterDocumentPersister(IWorkbookDocumentPersister persister) => this.Persisters.Add(persister);
    }

    /// <summary>
    /// The host's progress bar in text: each entry logs its title and shell area, its mode, each
    /// reported percent and its end.
    /// </summary>
    [Export(typeof(IProgressCreator))]
    public class ProgressCreator : IProgressCreator
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProgressCreator));

        public IProgressReporting Create(string shellAreaId, string title)
        {
            Log.Info($"Progress '{title}' started in shell area {shellAreaId}.");
            return new ProgressReporting(title);
        }

        private sealed class ProgressReporting : IProgressReporting
        {
            private readonly string title;

            public ProgressReporting(string title)
            {
                this.title = title;
            }

            public void SetProgressMode(ProgressMode progressMode) => Log.Info($"Progress '{this.title}': mode {progressMode}.");

            public void ReportProgress(int percent) => Log.Info($"Progress '{this.title}': {percent} %.");

            public void Dispose() => Log.Info($"Progress '{this.title}' ended.");
        }
    }
}

namespace NorleZo.ArtemiSuite.Commands
{
    /// <summary>
    /// Ids of the suite's shared commands.
    /// </summary>
    public static class SharedCommands
    {
        public const string ModalAnalysis_NewProject = "ModalAnalysis_NewProject";
    }

    public interface ISharedCommandManager
    {
        void RegisterCommand(string commandId, ICommand command);
    }

    [Export(typeof(ISharedCommandManager))]
    public class SharedCommandManager : ISharedCommandManager
    {
        public Dictionary<string, ICommand> Commands { get; } = new Dictionary<string, ICommand>();

        public void RegisterCommand(string commandId, ICommand command) => this.Commands[commandId] = command;
    }
}

namespace NorleZo.ArtemiSuite.Shared.Module
{
    /// <summary>
    /// A module of the suite; the host calls Initialize after composing it.
    /// </summary>
    public interface IModule
    {
        string FriendlyName { get; }

        void Initialize();
    }

    public abstract class ModuleBase : IModule
    {
        protected static readonly ILog Log = LogManager.GetLogger(typeof(ModuleBase));

        public abstract string FriendlyName { get; }

        public abstract void Initialize();
    }

    public enum ProductCode
    {
        ASM_00_BasicFramework,
        ASM_42_ModalAnalysis
    }

    /// <summary>
    /// Answers whether a product is licensed.
    /// </summary>
    public interface ILicenseQuery
    {
        void Validate(ProductCode productCode);

        bool IsLicensed(ProductCode productCode);

        string NotLicensedMessage(ProductCode productCode);
    }

    /// <summary>
    /// A licence server's stand-in: no product is licensed, whatever is asked.
    /// </summary>
    [Export(typeof(ILicenseQuery))]
    public sealed class LicenseQuery : ILicenseQuery
    {
        public void Validate(ProductCode productCode)
        {
        }

        public bool IsLicensed(ProductCode productCode) => false;

        public string NotLicensedMessage(ProductCode productCode) => $"{productCode} is not licensed.";
    }

    /// <summary>
    /// Shows documents and drives their life cycle.
    /// </summary>
    public interface IDocumentManager
    {
        void Open(IDocument document);
    }

    /// <summary>
    /// Does for a document what the host does: satisfies its imports, initializes it, shows its
    /// view and calls its life-cycle methods.
    /// </summary>
    [Export(typeof(IDocumentManager))]
    public class DocumentManager : IDocumentManager
    {
        [Import]
        private ICompositionService compositionService = null;

        public List<IDocument> Documents { get; } = new List<IDocument>();

        public void Open(IDocument document)
        {
            this.compositionService.SatisfyImportsOnce(document);
            document.Id = Guid.NewGuid().ToString();
            document.Initialize();
            new Window { Title = document.DocumentName, Content = document.View }.Show();
            this.Documents.Add(document);
            document.OnOpened();
            document.OnActivated();
            document.OnDisplayed();
        }
    }

    public interface IDocumentCreation
    {
        void RegisterFactory(IDocumentFactory factory);
    }

    [Export(typeof(IDocumentCreation))]
    public class DocumentCreation : IDocumentCreation
    {
        public List<IDocumentFactory> Factories { get; } = new List<IDocumentFactory>();

        public void RegisterFactory(IDocumentFactory factory) => this.Factories.Add(factory);
    }

    /// <summary>
    /// A factory of documents of type T that names new documents by their type and a count.
    /// </summary>
    public abstract class MultiDocumentFactory<T> : IDocumentFactory where T : IDocument
    {
        private int count;

        public DocumentMetadata Metadata => this.getMetadata();

        public IDocument CreateNew(string documentName) => this.onCreateNew(documentName ?? $"{this.Metadata.DocumentType} {++this.count}");

        public IDocument CreateNew(string documentName, object content) => this.onCreateNew(documentName, content);

        public IDocument OpenFile(string filePath) => this.onOpenFile(filePath);

        public virtual bool CanCreateFrom(object content) => false;

        public virtual bool CanOpenFile(string filePath) => false;

        protected abstract DocumentMetadata getMetadata();

        protected abstract T onCreateNew(string newDocumentName);

        protected virtual T onCreateNew(string newDocumentName, object content) => throw new NotSupportedException($"{content} cannot become a {this.Metadata.DocumentType}.");

        protected virtual T onOpenFile(string filePath) => throw new NotSupportedException();
    }

    /// <summary>
    /// Opens the files of one type through a document factory.
    /// </summary>
    public class DocumentFileLoader
    {
        public DocumentFileLoader(IDocumentFactory documentFactory, string filterText, string starredExtension)
        {
            this.DocumentFactory = documentFactory;
            this.FilterText = filterText;
            this.StarredExtension = starredExtension;
        }

        public IDocumentFactory DocumentFactory { get; }

        public string FilterText { get; }

        public string StarredExtension { get; }

        public bool CanLoad(string filePath) => string.Equals(Path.GetExtension(filePath), this.StarredExtension.TrimStart('*'), StringComparison.OrdinalIgnoreCase)
                                                && this.DocumentFactory.CanOpenFile(filePath);
    }

    /// <summary>
    /// Opens a file with the first registered loader that takes it and hands the document to the
    /// document manager.
    /// </summary>
    [Export(typeof(IFileLoadManager))]
    public class FileLoadManager : IFileLoadManager
    {
        [Import]
        private IDocumentManager documentManager = null;

        public List<DocumentFileLoader> Loaders { get; } = new List<DocumentFileLoader>();

        public void RegisterLoader(DocumentFileLoader loader) => this.Loaders.Add(loader);

        public void Open(string filePath)
        {
            var loader = this.Loaders.FirstOrDefault(l => l.CanLoad(filePath))
                         ?? throw new InvalidOperationException($"No loader opens '{filePath}'.");
            this.documentManager.Open(loader.DocumentFactory.OpenFile(filePath));
        }
    }
}

namespace NorleZo.ArtemiSuite.Shared.Module.Commands
{
    /// <summary>
    /// Makes a new document with the factory and opens it in the document manager.
    /// </summary>
    public class NewDocumentCommand : ICommand
    {
        private readonly IDocumentManager documentManager;
        private readonly IDocumentFactory documentFactory;
        private readonly object content;

        public NewDocumentCommand(IDocumentManager documentManager, IDocumentFactory documentFactory, object content)
        {
            this.documentManager = documentManager;
            this.documentFactory = documentFactory;
            this.content = content;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            var document = this.content == null ? this.documentFactory.CreateNew(null) : this.documentFactory.CreateNew(null, this.content);
            this.documentManager.Open(document);
        }
    }
}

namespace NorleZo.ArtemiSuite.Shared.Document
{
    /// <summary>
    /// Exports a mediator that splits selections of one type into property-page objects.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public class ExportCompositionMediatorAttribute : ExportAttribute
    {
        public ExportCompositionMediatorAttribute(Type selectionType)
            : base(typeof(ICompositionMediator))
        {
            this.SelectionType = selectionType;
        }

        public Type SelectionType { get; }
    }

    public interface ICompositionMediator
    {
        IEnumerable<object> FindSubObjects(object selection);

        NorleZo.PropertyPages.PropertyPageGroups GetGroup(object subObject);
    }

    /// <summary>
    /// Splits a selection into the objects that property pages show, each in a group.
    /// </summary>
    public abstract class CompositionMediator<T> : ICompositionMediator
    {
        public abstract IEnumerable<object> FindSubObjects(T selection);

        public virtual NorleZo.PropertyPages.PropertyPageGroups GetGroup(object subObject) => NorleZo.PropertyPages.PropertyPageGroups.Object;

        IEnumerable<object> ICompositionMediator.FindSubObjects(object selection) => this.FindSubObjects((T)selection);
    }
}
