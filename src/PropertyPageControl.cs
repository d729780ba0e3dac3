using NorleZo.ArtemiSuite.ModalAnalysis.Properties;
using NorleZo.Globalization;
using NorleZo.ModalAnalysis;
using NorleZo.PropertyPages;
using System.Windows;
using System.Windows.Controls;

namespace NorleZo.ArtemiSuite.ModalAnalysis
{
    /// <summary>
    /// Interaction logic for PropertyPageControl.xaml
    /// </summary>
    [ExportPropertyPage(typeof(IModalAnalysisPage))]
    public partial class PropertyPageControl : UserControl, IPropertyPage
    {
        #region field
        /// <summary>
        /// The view model of this page.
        /// </summary>
        private PropertyPageViewModel propertyPageViewModel;

        /// <summary>
        /// The modal analysis page.
        /// </summary>
        private IModalAnalysisPage modalAnalysisPage;
        #endregion field

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyPageControl"/> class.
        /// </summary>
        public PropertyPageControl()
        {
            this.InitializeComponent();
        }
        #endregion constructor

        #region interface  IPropertyPage
        /// <summary>
        /// Gets the title for a <see cref="IPropertyPage" /> object.
        /// </summary>
        public string Title
        {
            // The title comes from the module resources and follows the resource culture in effect
            // when it is read.
            get { return ModalAnalysis_Module_Strings.Title_PropertyPage; }
        }

        /// <summary>
        /// Gets the FrameworkElement.
        /// </summary>
        public FrameworkElement FrameworkElement
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets the help topic.
        /// </summary>
        public OnlineHelpTopic HelpTopic
        {
            get
            {
                // Throws a NullReferenceException while no modal analysis page is selected, since
                // the field is null until SelectedObject receives one.
                return this.modalAnalysisPage.HelpTopicID;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this page is collapsed.
        /// </summary>
        public bool IsCollapsed
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the selected object.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                return this.modalAnalysisPage;
            }

            set
            {
                // The previous view model is disposed before the new page is taken, so switching
                // selection never leaves the old one alive alongside its replacement.
                if (this.propertyPageViewModel != null)
                {
                    this.propertyPageViewModel.Dispose();
                    this.propertyPageViewModel = null;
                }

                // Any object that is not an IModalAnalysisPage, including null, is treated as no
                // selection and clears the DataContext.
                this.modalAnalysisPage = value as IModalAnalysisPage;
                if (this.modalAnalysisPage != null)
                {
                    // The view model is rebuilt from the page's undo service, enabled-state
                    // observable and configuration on each selection, so edits go to the currently
                    // selected page's undo history.
                    this.propertyPageViewModel = new PropertyPageViewModel(this.modalAnalysisPage.UndoService, this.modalAnalysisPage.IsEnabledObservable, this.modalAnalysisPage.ModalAnalysisConfig);
                    this.DataContext = this.propertyPageViewModel;
                }
                else
                {
                    this.DataContext = null;
                }
            }
        }
        #endregion interface  IPropertyPage
    }
}
