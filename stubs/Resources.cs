// Stand-in for the suite's shared resources and small libraries: file types (NorleZo.StaticResources),
// images and colours (NorleZo.StaticResources.UI), help topics (NorleZo.Globalization), property
// pages (NorleZo.PropertyPages) and the XML helpers and storage contexts (NorleZo.Xml). File types
// and the XML helpers work for real; the images are empty.
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using NorleZo.Globalization;

namespace NorleZo.StaticResources
{
    /// <summary>
    /// A file type: its extension and the texts of its file dialog filter.
    /// </summary>
    public class FileType
    {
        public FileType(string description, string extension)
        {
            this.FilterText = description;
            this.Extension = extension;
        }

        public string FilterText { get; }

        public string Extension { get; }

        public string StarredExtension => "*" + this.Extension;

        public string Filter => $"{this.FilterText} ({this.StarredExtension})|{this.StarredExtension}";
    }

    public static class FileTypes
    {
        public static FileType ModalAnalysis { get; } = new FileType("Modal Analysis", ".mda");

        public static FileType MeasurementPointLibrary { get; } = new FileType("Measurement Point Library", ".mpl");

        /// <summary>
        /// True when the path ends in the file type's extension, in any case.
        /// </summary>
        public static bool IsValidFile(this string filePath, FileType fileType)
        {
            return !string.IsNullOrEmpty(filePath) && string.Equals(Path.GetExtension(filePath), fileType.Extension, StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace NorleZo.StaticResources.UI
{
    /// <summary>
    /// The suite's icons; here empty images.
    /// </summary>
    public static class ImageSources
    {
        public static ImageSource ModalAnalysis_16 { get; } = new DrawingImage();

        public static ImageSource ModalAnalysis_48 { get; } = new DrawingImage();

        public static ImageSource MeasurementPointLibrary_16 { get; } = new DrawingImage();

        public static ImageSource HdfRecording_16 { get; } = new DrawingImage();
    }

    public static class Colors
    {
        public static Color Transparent => System.Windows.Media.Colors.Transparent;
    }
}

namespace NorleZo.Globalization
{
    public enum OnlineHelpTopic
    {
        ArtemiSuite_ModalAnalysis
    }

    public enum HelpTopic
    {
        ArtemiSuite_ModalAnalysis
    }
}

namespace NorleZo.PropertyPages
{
    public enum PropertyPageGroups
    {
        Object,
        SubObject
    }

    /// <summary>
    /// A page of the host's property grid for the selected object.
    /// </summary>
    public interface IPropertyPage
    {
        string Title { get; }

        FrameworkElement FrameworkElement { get; }

        OnlineHelpTopic HelpTopic { get; }

        bool IsCollapsed { get; set; }

        object SelectedObject { get; set; }
    }

    /// <summary>
    /// Exports a property page for the selected objects of one type.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public class ExportPropertyPageAttribute : ExportAttribute
    {
        public ExportPropertyPageAttribute(Type selectedType)
            : base(typeof(IPropertyPage))
        {
            this.SelectedType = selectedType;
        }

        public Type SelectedType { get; }
    }
}

namespace NorleZo.Xml
{
    /// <summary>
    /// Where a project file and the files it names are kept.
    /// </summary>
    public interface IStorageContext
    {
        string FilePath { get; }
    }

    /// <summary>
    /// A project file on disk, alone or inside a workbook.
    /// </summary>
    public class FileStorageContext : IStorageContext
    {
        public FileStorageContext(string filePath, object workbookContext = null)
        {
            this.FilePath = filePath;
            this.WorkbookContext = workbookContext;
        }

        public string FilePath { get; }

        public object WorkbookContext { get; }
    }

    /// <summary>
    /// Reads and writes values as child elements and attributes.
    /// </summary>
    public static class XElementExtensions
    {
        public static void AddVersionAttribute(this XElement element, int version) => element.SetAttributeValue("Version", version);

        public static int GetVersionAttribute(this XElement element) => (int?)element.Attribute("Version") ?? 0;

        public static void AddStringToElement(this XElement element, string name, string value, bool skipIfNull)
        {
            if (value != null || !skipIfNull)
            {
                element.Add(new XElement(name, value ?? string.Empty));
            }
        }

        public static string GetStringFromElement(this XElement element, string name) => element.Element(name)?.Value;

        public static void AddBoolToElement(this XElement element, string name, bool value) => element.Add(new XElement(name, value));

        public static bool GetBoolFromElement(this XElement element, string name) => (bool?)element.Element(name) ?? false;
    }
}
