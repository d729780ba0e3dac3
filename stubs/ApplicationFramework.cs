// Stand-in for the host's application framework (NorleZo.ApplicationFramework.*): selection
// observables, edit commands, progress, the undo service and the document factory interface.
// The undo service keeps a real history and dirty state; the rest carries what the module passes.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Windows;
using NorleZo.Globalization;

namespace NorleZo.ApplicationFramework
{
    public delegate void ObservableEventHandler(object sender, ObservableEventArgs e);

    /// <summary>
    /// Arguments of a selection change: the newly selected object.
    /// </summary>
    public class ObservableEventArgs : EventArgs
    {
        public ObservableEventArgs(object selection)
        {
            this.Selection = selection;
        }

        public object Selection { get; }
    }

    /// <summary>
    /// Something whose selection the host's property pages follow.
    /// </summary>
    public interface IObservable
    {
        object Selection { get; }

        event ObservableEventHandler SelectionChanged;
    }

    public interface IObservableProvider
    {
        IObservable Observable { get; }
    }

    public class RecentFileEntry
    {
        public RecentFileEntry(string fullPath)
        {
            this.FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public interface IRecentFileHistory
    {
        IEnumerable<RecentFileEntry> Entries { get; }

        IObservable<IEnumerable<RecentFileEntry>> EntriesChanged { get; }
    }

    public interface IRecentResults
    {
        void AddFiles(string source, IEnumerable<string> filePaths);
    }

    public interface IDocumentLifeCycle
    {
        void OnOpened();

        void OnClosing(ref bool cancel);

        void OnClosed();
    }

    public interface IShellAreaLifeCycle
    {
        void OnActivated();

        void OnDeactivated();

        void OnDisplayed();

        void OnHidden();
    }

    public interface IHelpContext
    {
        OnlineHelpTopic HelpTopicID { get; }
    }

    public interface IRenamable
    {
        bool CanRename { get; }

        void Rename(string name);
    }
}

namespace NorleZo.ApplicationFramework.Commands
{
    /// <summary>
    /// Takes the host's edit commands (cut, copy, paste, delete) for a document.
    /// </summary>
    public interface IEditCommandAcceptor
    {
    }

    public interface IEditCommandAcceptorProvider
    {
        IEditCommandAcceptor EditCommandAcceptor { get; }
    }

    /// <summary>
    /// Hands edit commands to the focused element.
    /// </summary>
    public class FocussedEditCommandAcceptor : IEditCommandAcceptor
    {
    }

    /// <summary>
    /// Hands the edit commands of a view to an acceptor.
    /// </summary>
    public class EditCommandAcceptorControl : IEditCommandAcceptor, IDisposable
    {
        private IEditCommandAcceptor acceptor;

        public EditCommandAcceptorControl(IEditCommandAcceptor acceptor, FrameworkElement view)
        {
            this.acceptor = acceptor;
        }

        public void Dispose()
        {
            this.acceptor = null;
        }
    }

    /// <summary>
    /// The host's file opening: loaders registered by the modules open the files they accept.
    /// </summary>
    public interface IFileLoadManager
    {
        void RegisterLoader(NorleZo.ArtemiSuite.Shared.Module.DocumentFileLoader loader);

        void Open(string filePath);
    }
}

namespace NorleZo.ApplicationFramework.UI
{
    public enum ProgressMode
    {
        Indeterminate,
        AbleToCancel
    }

    public interface IProgressReporting : IDisposable
    {
        void SetProgressMode(ProgressMode progressMode);

        void ReportProgress(int percent);
    }

    public interface IProgressCreator
    {
        IProgressReporting Create(string shellAreaId, string title);
    }
}

namespace NorleZo.ApplicationFramework.UI.Wpf
{
    /// <summary>
    /// Forwards the selection of an observable while its view exists.
    /// </summary>
    public class ObservableControl : IObservable, IDisposable
    {
        private readonly IObservable source;

        public ObservableControl(IObservable source, FrameworkElement view)
        {
            this.source = source;
            this.source.SelectionChanged += this.onSelectionChanged;
        }

        public object Selection => this.source.Selection;

        public event ObservableEventHandler SelectionChanged;

        public void Dispose()
        {
            this.source.SelectionChanged -= this.onSelectionChanged;
        }

        private void onSelectionChanged(object sender, ObservableEventArgs e)
        {
            this.SelectionChanged?.Invoke(this, e);
        }
    }
}

namespace NorleZo.ApplicationFramework.Undo
{
    /// <summary>
    /// One change that can be taken back and done again.
    /// </summary>
    public interface IUndoAction
    {
        void Undo();

        void Redo();
    }

    /// <summary>
    /// Records a property change; undo writes the old value back, redo the new one.
    /// </summary>
    public class PropertyChangedAction : IUndoAction
    {
        private readonly string propertyName;
        private readonly object target;
        private readonly object oldValue;
        private readonly object newValue;

        public PropertyChangedAction(string propertyName, object target, object oldValue, object newValue)
        {
            this.propertyName = propertyName;
            this.target = target;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        public void Undo() => this.set(this.oldValue);

        public void Redo() => this.set(this.newValue);

        private void set(object value) => this.target.GetType().GetProperty(this.propertyName).SetValue(this.target, value);
    }

    public interface IUndoService
    {
        bool IsDirty { get; }

        IObservable<bool> DirtyStateChanged { get; }

        /// <summary>
        /// The name of the step that Undo takes back next, or null.
        /// </summary>
        string UndoName { get; }

        void AddAction(IUndoAction action, string name = null);

        bool Undo();

        bool Redo();

        void SetDirty();

        void Reset();

        void Clear();
    }

    /// <summary>
    /// Undo and redo history of named steps. Actions that the
    /// steps themselves cause while they are undone or redone are not recorded.
    /// </summary>
    public class UndoService : IUndoService
    {
        private readonly Stack<KeyValuePair<string, IUndoAction>> undoSteps = new Stack<KeyValuePair<string, IUndoAction>>();
        private readonly Stack<KeyValuePair<string, IUndoAction>> redoSteps = new Stack<KeyValuePair<string, IUndoAction>>();
        private readonly Subject<bool> dirtyStateChanged = new Subject<bool>();
        private bool isDirty;
        private bool isRunningStep;

        public bool IsDirty => this.isDirty;

        public IObservable<bool> DirtyStateChanged => this.dirtyStateChanged;

        public string UndoName => this.undoSteps.Count > 0 ? this.undoSteps.Peek().Key : null;

        public void AddAction(IUndoAction action, string name = null)
        {
            if (this.isRunningStep)
            {
                return;
            }

            this.undoSteps.Push(new KeyValuePair<string, IUndoAction>(name, action));
            this.redoSteps.Clear();
            this.setDirty(true);
        }

        public bool Undo() => this.runStep(this.undoSteps, this.redoSteps, true);

        public bool Redo() => this.runStep(this.redoSteps, this.undoSteps, false);

        public void SetDirty() => this.setDirty(true);

        public void Reset() => this.setDirty(false);

        /// <summary>
        /// Drops the history; the document counts as changed afterwards.
        /// </summary>
        public void Clear()
        {
            this.undoSteps.Clear();
            this.redoSteps.Clear();
            this.setDirty(true);
        }

        private bool runStep(Stack<KeyValuePair<string, IUndoAction>> from, Stack<KeyValuePair<string, IUndoAction>> to, bool undo)
        {
            if (from.Count == 0)
            {
                return false;
            }

            var step = from.Pop();
            this.isRunningStep = true;
            try
            {
                if (undo)
                {
                    step.Value.Undo();
                }
                else
                {
                    step.Value.Redo();
                }
            }
            finally
            {
                this.isRunningStep = false;
            }

            to.Push(step);
            this.setDirty(true);
            return true;
        }

        private void setDirty(bool value)
        {
            if (this.isDirty == value)
            {
                return;
            }

            this.isDirty = value;
            this.dirtyStateChanged.OnNext(value);
        }
    }

    public interface IUndoProvider
    {
        IUndoService UndoService { get; }
    }
}

namespace NorleZo.ApplicationFramework.Shared
{
    public interface IHelpTopicIdProvider
    {
        HelpTopic HelpTopicId { get; }
    }

    /// <summary>
    /// What the host shows of a document type.
    /// </summary>
    public class DocumentMetadata
    {
        public DocumentMetadata(string id, string documentType, string description, System.Windows.Media.ImageSource image16, System.Windows.Media.ImageSource image48)
        {
            this.Id = id;
            this.DocumentType = documentType;
            this.Description = description;
            this.Image16 = image16;
            this.Image48 = image48;
        }

        public string Id { get; }

        public string DocumentType { get; }

        public string Description { get; }

        public System.Windows.Media.ImageSource Image16 { get; }

        public System.Windows.Media.ImageSource Image48 { get; }
    }
}

namespace NorleZo.ApplicationFramework.Documents
{
    /// <summary>
    /// Makes documents of one type, new or from a file.
    /// </summary>
    public interface IDocumentFactory
    {
        NorleZo.ApplicationFramework.Shared.DocumentMetadata Metadata { get; }

        NorleZo.ArtemiSuite.IDocument CreateNew(string documentName);

        NorleZo.ArtemiSuite.IDocument CreateNew(string documentName, object content);

        bool CanOpenFile(string filePath);

        NorleZo.ArtemiSuite.IDocument OpenFile(string filePath);
    }
}
