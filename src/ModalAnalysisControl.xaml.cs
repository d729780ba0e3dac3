/*
 * Code-behind for a WPF control that handles copying the selected presentation diagram as a
 * metafile, keeps a typed reference to its data context and manages focus of an inline edit box.
 * The data context handler caches the manager view model so the focus-lost handler can end
 * frequency editing. The export object comes from SetPresentationExport and is only used to open
 * the clipboard settings dialog. Dispose releases the presenter and channel selection control and
 * unhooks the data context handler.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NorleZo.Presentation;
using NorleZo.Presentation.Contents.Utilities;
using NorleZo.Presentation.UI;
using NorleZo.UI.Framework.Infrastructure;

namespace NorleZo.ArtemiSuite.ModalAnalysis
{
    /// <summary>
    /// Interaction logic for ModalAnalysisControl.xaml
    /// </summary>
    public partial class ModalAnalysisControl : IDisposable
    {
        private IPresentationExport presentationExport;
        private ModalAnalysisManagerViewModel modalAnalysisManagerViewModel;

        public RelayCommand FocusSearchTextBox { get; }

        public ModalAnalysisControl()
        {
            // The lambda reads ChannelsSelectionControl only when executed, so creating the
            // command before InitializeComponent is fine; the named element exists by then.
            FocusSearchTextBox = new RelayCommand(() => ChannelsSelectionControl.FocusSearchTextBox.Execute());
            InitializeComponent();
            Presenter.SelectionGrabber.IsOperationDeflectionShapeHackEnabled = true;
            DataContextChanged += onDataContextChanged;
        }
        
        public void Dispose()
        {
            Presenter.Dispose();
            ChannelsSelectionControl.Dispose();
            DataContextChanged -= onDataContextChanged;
        }


        public void SetPresentationExport(IPresentationExport export)
        {
            presentationExport = export;
        }

        private void onDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The "as" cast gives null for any other data context type, which turns
            // onEditableBoxFocusLost into a no-op.
            modalAnalysisManagerViewModel = e.NewValue as ModalAnalysisManagerViewModel;
        }
        
        private void copyDiagramAsMetaFileCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (Presenter?.DataContext == null)
            {
                args.CanExecute = false;
            }
            else
            {
                var selector = ((SimplePresenterViewModel)Presenter.DataContext).ContentBoxSelector;
                // Copying is enabled only for exactly one selected box; zero or several selections
                // disable the command.
                args.CanExecute = selector.Selection.Count() == 1;
            }

            args.Handled = true;
        }

        private void copyDiagramAsMetaFileExecute(object sender, ExecutedRoutedEventArgs args)
        {
            var pvm     = (SimplePresenterViewModel)Presenter.DataContext;
            var box     = pvm.ContentBoxSelector.Selection.FirstOrDefault();
            var content = (NorleZo.Presentation.Contents.Content)box?.ContentViewModel.Content;
            // Handled takes the exporter's result, so a false result lets the routed command keep
            // routing to other handlers.
            args.Handled =
                ChartMetaFileExporter
                    .CopyDiagram( content,
                                  () => presentationExport?.ShowClipboardSettingsDialog(),
                                  () => pvm.GetViewBoundForContent(content).Size,
                                  Settings.SettingsBase<Presentation.Export.Metafile.MetafileExportSettings>.Default,
                                  PageFormat.FromSize(Presenter.RenderSize));
        }

        private void onEditableBoxIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the boxed IsVisible value; focus is given when the box becomes visible
            // so typing can start at once.
            if ((bool) e.NewValue)
            {
                EditableBox.Focus();
            }
        }

        private void onEditableBoxFocusLost(object sender, RoutedEventArgs e)
        {
            if (modalAnalysisManagerViewModel != null)
            {
                // Losing focus ends frequency editing on the contents manager.
                modalAnalysisManagerViewModel.ContentsManagerViewModel.IsEditingFrequency = false;
            }
        }
    }
}
