// Stand-in for the NorleZo presentation library (NorleZo.Presentation.*, NorleZo.DataBinding,
// NorleZo.Settings): page format, presentation pages and their contents, export and print data,
// the presenter's view models and the export settings. Page formats and the page contents are
// kept for real; printing, layout, clipboard and export dialogs are plain stand-ins.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Media;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.DataBinding;
using NorleZo.Presentation.Contents;
using NorleZo.Presentation.DataBinding;
using NorleZo.Presentation.UI;
using NorleZo.Presentation.UI.WPFLayoutRealizer;

namespace NorleZo.Settings
{
    /// <summary>
    /// Settings of one kind, with one default instance.
    /// </summary>
    public abstract class SettingsBase<T> where T : new()
    {
        public static T Default { get; } = new T();
    }
}

namespace NorleZo.DataBinding
{
    /// <summary>
    /// Holds the data bindings of the shown presentation's contents.
    /// </summary>
    public class BindingManager : IDisposable
    {
        public List<object> Bindings { get; } = new List<object>();

        public void Dispose() => this.Bindings.Clear();
    }

    [Export]
    public class BindingManagerFactory
    {
        public BindingManager Create() => new BindingManager();
    }
}

namespace NorleZo.Presentation
{
    /// <summary>
    /// Size and margins of a page, in device-independent pixels.
    /// </summary>
    public sealed class PageFormat
    {
        public PageFormat(double width, double height, double left, double top, double right, double bottom)
        {
            this.Width = width;
            this.Height = height;
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        /// <summary>
        /// A4 landscape with 1 cm margins.
        /// </summary>
        public static PageFormat Default { get; } = new PageFormat(1123, 794, 38, 38, 38, 38);

        public double Width { get; }

        public double Height { get; }

        public double Left { get; }

        public double Top { get; }

        public double Right { get; }

        public double Bottom { get; }

        public static PageFormat FromSize(Size size, Thickness margin = default) => new PageFormat(size.Width, size.Height, margin.Left, margin.Top, margin.Right, margin.Bottom);

        /// <summary>
        /// The size within the margins.
        /// </summary>
        public Size PaddedSize() => new Size(Math.Max(0, this.Width - this.Left - this.Right), Math.Max(0, this.Height - this.Top - this.Bottom));

        public override bool Equals(object obj) => obj is PageFormat other && other.Width == this.Width && other.Height == this.Height && other.Left == this.Left
                                                   && other.Top == this.Top && other.Right == this.Right && other.Bottom == this.Bottom;

        public override int GetHashCode() => this.Width.GetHashCode() ^ this.Height.GetHashCode();
    }

    public interface IPresentationPage
    {
        IEnumerable<Content> Contents { get; }

        PageFormat PageFormat { get; set; }

        void RemoveContent(Content content);

        void RealizeLayout(WpfLayouter layouter);
    }

    public interface IPresentation<out T> where T : IPresentationPage
    {
        IEnumerable<T> PresentationPages { get; }

        IPresentation<T> Clone();
    }

    public class PresentationPage : IPresentationPage
    {
        private readonly List<Content> contents;

        public PresentationPage(IEnumerable<Content> contents, PageFormat pageFormat)
        {
            this.contents = contents.ToList();
            this.PageFormat = pageFormat;
        }

        public IEnumerable<Content> Contents => this.contents;

        public PageFormat PageFormat { get; set; }

        public void RemoveContent(Content content) => this.contents.Remove(content);

        /// <summary>
        /// Places the contents for output; the stand-in layouter places nothing.
        /// </summary>
        public void RealizeLayout(WpfLayouter layouter)
        {
        }

        public PresentationPage Clone() => new PresentationPage(this.contents.Select(c => c.Clone()), this.PageFormat);
    }

    /// <summary>
    /// Pages of contents; a clone holds clones of the contents.
    /// </summary>
    public class SimplePresentation : IPresentation<IPresentationPage>
    {
        private readonly List<PresentationPage> pages;

        public SimplePresentation(params PresentationPage[] pages)
        {
            this.pages = pages.ToList();
        }

        public IEnumerable<IPresentationPage> PresentationPages => this.pages;

        public IPresentation<IPresentationPage> Clone() => new SimplePresentation(this.pages.Select(p => p.Clone()).ToArray());
    }
}

namespace NorleZo.Presentation.Contents
{
    /// <summary>
    /// One content of a page.
    /// </summary>
    public class Content
    {
        public virtual Content Clone() => (Content)this.MemberwiseClone();
    }

    /// <summary>
    /// A placeholder of a page; it shows something once a layout is assigned.
    /// </summary>
    public class BindableContent : Content
    {
        public string LayoutId { get; set; }
    }
}

namespace NorleZo.Presentation.Contents.ChartContent
{
    /// <summary>
    /// A 2D chart on a page; a clone has an empty chart.
    /// </summary>
    public class ChartContent : BindableContent
    {
        public NorleZo.UGS.Diagram2D Chart2D { get; private set; } = new NorleZo.UGS.Diagram2D();

        public Color BorderColor { get; set; }

        public override Content Clone()
        {
            var clone = (ChartContent)base.Clone();
            clone.Chart2D = new NorleZo.UGS.Diagram2D();
            return clone;
        }
    }
}

namespace NorleZo.Presentation.Contents.ColorBandDiagramContent
{
    /// <summary>
    /// A colour band chart on a page; a clone has an empty chart.
    /// </summary>
    public class ColorBandDiagramContent : BindableContent
    {
        public NorleZo.UGS.DiagramCB Chart { get; private set; } = new NorleZo.UGS.DiagramCB();

        public override Content Clone()
        {
            var clone = (ColorBandDiagramContent)base.Clone();
            clone.Chart = new NorleZo.UGS.DiagramCB();
            return clone;
        }
    }
}

namespace NorleZo.Presentation.Contents.Utilities
{
    /// <summary>
    /// Stand-in for copying a chart to the clipboard as a metafile: nothing is drawn.
    /// </summary>
    public static class ChartMetaFileExporter
    {
        public static bool CopyDiagram(Content content, Action showSettingsDialog, Func<Size> getViewSize,
                                       NorleZo.Presentation.Export.Metafile.MetafileExportSettings settings, PageFormat pageFormat)
        {
            return content != null;
        }
    }
}

namespace NorleZo.Presentation.DataBinding
{
    /// <summary>
    /// Serves the bindings of a presentation through a binding manager.
    /// </summary>
    public class BindingService
    {
        public BindingService(IEnumerable<object> bindings, BindingManager bindingManager)
        {
            this.BindingManager = bindingManager;
            this.BindingManager.Bindings.AddRange(bindings);
        }

        public BindingManager BindingManager { get; }
    }
}

namespace NorleZo.Presentation.Export
{
    /// <summary>
    /// A presentation to export and the data bindings of its contents.
    /// </summary>
    public class ExportData
    {
        public ExportData(IPresentation<IPresentationPage> presentation, IEnumerable<object> bindings)
        {
            this.Presentation = presentation;
            this.Bindings = bindings;
        }

        public IPresentation<IPresentationPage> Presentation { get; }

        public IEnumerable<object> Bindings { get; }
    }

    public interface IExportable
    {
        int CurrentPageNumber { get; }

        int TotalNumberOfPages { get; }

        string Name { get; }

        bool Exportable { get; }

        IObservable<bool> ExportableChanged { get; }
    }

    public interface IPrintable
    {
        void Print();
    }

    public interface IPowerPointExportable : IExportable
    {
        ExportData Presentation { get; }
    }

    public interface IPdfExportable : IExportable
    {
        ExportData Presentation { get; }
    }

    public interface IImageExportable : IExportable
    {
        ExportData Presentation { get; }
    }

    /// <summary>
    /// Stand-in for the printer: no printer is here, nothing is printed.
    /// </summary>
    public class PresentationPrinter
    {
        public void Print(IPresentation<IPresentationPage> presentation, BindingService bindingService, PresenterIntegration presenterIntegration)
        {
        }
    }

    public enum ImageExportSizeMode
    {
        Canvas,
        Fixed,
        Format
    }

    public class BitmapExportSettings : NorleZo.Settings.SettingsBase<BitmapExportSettings>
    {
        public ImageExportSizeMode PageSizeMode { get; set; } = ImageExportSizeMode.Format;

        public Size PageFixedSize { get; set; } = new Size(1920, 1080);
    }
}

namespace NorleZo.Presentation.Export.Metafile
{
    public class MetafileExportSettings : NorleZo.Settings.SettingsBase<MetafileExportSettings>
    {
    }
}

namespace NorleZo.Presentation.UI.WPFLayoutRealizer
{
    /// <summary>
    /// Stand-in for the layouter that places a page's contents for output.
    /// </summary>
    public class WpfLayouter
    {
    }
}

namespace NorleZo.Presentation.UI
{
    /// <summary>
    /// The host's export service; here only its clipboard settings dialog is asked for.
    /// </summary>
    public interface IPresentationExport
    {
        void ShowClipboardSettingsDialog();
    }

    /// <summary>
    /// Stand-in for what ties a presenter to printing and export.
    /// </summary>
    public class PresenterIntegration
    {
    }

    public class ContentViewModel
    {
        public ContentViewModel(object content)
        {
            this.Content = content;
        }

        public object Content { get; }
    }

    public class ContentBox
    {
        public ContentBox(ContentViewModel contentViewModel)
        {
            this.ContentViewModel = contentViewModel;
        }

        public ContentViewModel ContentViewModel { get; }
    }

    public class ContentBoxSelector
    {
        public List<ContentBox> Selection { get; } = new List<ContentBox>();
    }

    /// <summary>
    /// View model of the presenter: canvas size and selected content boxes.
    /// </summary>
    public class SimplePresenterViewModel
    {
        public double CanvasWidth { get; set; } = PageFormat.Default.Width;

        public double CanvasHeight { get; set; } = PageFormat.Default.Height;

        public ContentBoxSelector ContentBoxSelector { get; } = new ContentBoxSelector();

        public Rect GetViewBoundForContent(Content content) => new Rect(0, 0, this.CanvasWidth, this.CanvasHeight);
    }

    /// <summary>
    /// The page format chosen on a property page. A change of CurrentPageFormat is reported by
    /// PageFormatChanged; setting the same format again reports nothing.
    /// </summary>
    public class PageFormatViewModel : IDisposable
    {
        private readonly Subject<PageFormat> pageFormatChanged = new Subject<PageFormat>();
        private PageFormat currentPageFormat;

        public PageFormatViewModel(bool supportsLandscape, bool supportsPortrait, IUndoService undoService)
        {
            this.SupportsLandscape = supportsLandscape;
            this.SupportsPortrait = supportsPortrait;
        }

        public bool SupportsLandscape { get; }

        public bool SupportsPortrait { get; }

        public IObservable<PageFormat> PageFormatChanged => this.pageFormatChanged;

        public PageFormat CurrentPageFormat
        {
            get => this.currentPageFormat;
            set
            {
                if (Equals(this.currentPageFormat, value))
                {
                    return;
                }

                this.currentPageFormat = value;
                this.pageFormatChanged.OnNext(value);
            }
        }

        public void Dispose() => this.pageFormatChanged.OnCompleted();
    }
}
