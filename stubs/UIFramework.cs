// Stand-in for NorleZo.UI.Framework: view model base, relay command and the dialog service. A
// dialog has no user here: the save dialog gives the answer set in AnswerSaveFileDialog (none, so
// cancelled, unless a test sets one), and a modal window ends unconfirmed.
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace NorleZo.UI.Framework.Infrastructure
{
    /// <summary>
    /// Base of view models: property change notification and disposal.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void Dispose()
        {
            this.OnDispose();
        }

        protected virtual void OnDispose()
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A command that runs an action.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;

        public RelayCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => this.execute();

        public void Execute() => this.execute();
    }
}

namespace NorleZo.UI.Framework.Dialog
{
    /// <summary>
    /// The view model of a modal window and the id under which it is shown.
    /// </summary>
    public class DialogContent
    {
        public DialogContent(string id, object viewModel)
        {
            this.Id = id;
            this.ViewModel = viewModel;
        }

        public string Id { get; }

        public object ViewModel { get; }
    }

    /// <summary>
    /// Size, buttons and container of a modal window.
    /// </summary>
    public class ModalWindowConfiguration
    {
        private ModalWindowConfiguration()
        {
        }

        public Size MinSize { get; private set; }

        public bool IsCloseAllowed { get; private set; } = true;

        public bool IsCancelAllowed { get; private set; } = true;

        public FrameworkElement ExplicitContainer { get; private set; }

        public static ModalWindowConfiguration Builder() => new ModalWindowConfiguration();

        public ModalWindowConfiguration WithMinSize(double width, double height)
        {
            this.MinSize = new Size(width, height);
            return this;
        }

        public ModalWindowConfiguration WithCloseAllowed(bool isAllowed)
        {
            this.IsCloseAllowed = isAllowed;
            return this;
        }

        public ModalWindowConfiguration WithCancelAllowed(bool isAllowed)
        {
            this.IsCancelAllowed = isAllowed;
            return this;
        }

        public ModalWindowConfiguration WithExplicitContainer(FrameworkElement container)
        {
            this.ExplicitContainer = container;
            return this;
        }

        public ModalWindowConfiguration Build() => this;
    }

    /// <summary>
    /// A shown modal window; Result ends with the window.
    /// </summary>
    public class ModalWindowRunner
    {
        private readonly TaskCompletionSource<bool?> result = new TaskCompletionSource<bool?>();

        public Task<bool?> Result => this.result.Task;

        public void Close(bool? dialogResult) => this.result.TrySetResult(dialogResult);

        public void Cancel() => this.result.TrySetResult(null);
    }

    public static class DialogService
    {
        /// <summary>
        /// Stands in for the user at the save dialog: gets the title and gives the chosen path,
        /// or null to cancel.
        /// </summary>
        public static Func<string, string> AnswerSaveFileDialog { get; set; } = title => null;

        public static string ShowSaveFileDialog(string title, string filter, string initialDirectory, string fileName, string defaultExtension)
        {
            return AnswerSaveFileDialog(title);
        }

        /// <summary>
        /// Builds the window's content and ends it at once unconfirmed, as no user is here.
        /// </summary>
        public static ModalWindowRunner ShowModalWindow(string title, DialogContent content, Func<FrameworkElement> createContent,
                                                        Func<FrameworkElement> createSupplementary, ModalWindowConfiguration configuration)
        {
            var runner = new ModalWindowRunner();
            var view = createContent();
            view.DataContext = content.ViewModel;
            runner.Close(false);
            return runner;
        }
    }
}
