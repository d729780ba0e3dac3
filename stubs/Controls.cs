// Stand-ins for the NorleZo WPF controls that the module's views place: the host's modal window
// host, the presentation presenter and the channel selection list. They derive from the real WPF
// classes and draw nothing of their own.
using System;
using System.Windows.Controls;
using System.Xml.Linq;
using NorleZo.UI.Framework.Infrastructure;

namespace NorleZo.UI.Framework.Dialog
{
    /// <summary>
    /// Stand-in for the host's container in which modal windows of a document are shown.
    /// </summary>
    public class ModalWindowHost : ContentControl
    {
    }
}

namespace NorleZo.Presentation.UI
{
    /// <summary>
    /// Stand-in for the presenter control that shows a presentation page.
    /// </summary>
    public class SimplePresenter : ContentControl, IDisposable
    {
        public SelectionGrabber SelectionGrabber { get; } = new SelectionGrabber();

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Stand-in for the presenter's mouse selection handling.
    /// </summary>
    public class SelectionGrabber
    {
        public bool IsOperationDeflectionShapeHackEnabled { get; set; }
    }
}

namespace NorleZo.StructuralAnalysis.Common
{
    /// <summary>
    /// Stand-in for the list in which the 2D channels are chosen.
    /// </summary>
    public class Channels2DSelectionControl : ContentControl, IDisposable
    {
        public Channels2DSelectionControl()
        {
            this.FocusSearchTextBox = new RelayCommand(() => this.Focus());
        }

        public RelayCommand FocusSearchTextBox { get; }

        public XElement XGridLayout { get; set; } = new XElement("GridLayout");

        public void Dispose()
        {
        }
    }
}
