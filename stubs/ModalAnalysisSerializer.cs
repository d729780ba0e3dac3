// Stand-in for the modal-analysis library's project file: a small XML file that holds the state
// of a ModalAnalysisManager that the module sets or reads (page format, contents grid and edit
// mode, measurement point library, measurement files, grid layout).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NorleZo.ModalAnalysis.RawData;
using NorleZo.Presentation;
using NorleZo.Xml;

namespace NorleZo.ModalAnalysis
{
    public static class ModalAnalysisSerializer
    {
        /// <summary>
        /// Writes the project to the file; each file that an include moves is written with its new
        /// path. False when the file cannot be written.
        /// </summary>
        public static bool TrySave(ModalAnalysisManager manager, string filePath, IStorageContext context, IEnumerable<Include> includes)
        {
            var includeList = includes?.ToList() ?? new List<Include>();
            string realized(string path) => includeList.FirstOrDefault(i => i.Path == path)?.NewPath ?? path;

            var pageFormat = manager.PageFormat;
            var contents = manager.ContentsManager.ContentsConfig;
            var project = new XElement("ModalAnalysis",
                                       new XElement("PageFormat",
                                                    new XAttribute("Width", pageFormat.Width), new XAttribute("Height", pageFormat.Height),
                                                    new XAttribute("Left", pageFormat.Left), new XAttribute("Top", pageFormat.Top),
                                                    new XAttribute("Right", pageFormat.Right), new XAttribute("Bottom", pageFormat.Bottom)),
                                       new XElement("Contents",
                                                    new XAttribute("HorizontalCount", contents.HorizontalCount),
                                                    new XAttribute("VerticalCount", contents.VerticalCount),
                                                    new XAttribute("IsEditing", contents.IsEditing)),
                                       new XElement("MeasurementFiles",
                                                    manager.RawDataValidator.MeasurementFiles.Select(f => new XElement("File", realized(f.FilePath)))));
            project.AddVersionAttribute(1);
            project.AddStringToElement("MeasPointLibraryPath", realized(manager.RawDataValidator.MeasPointLibraryPath), true);

            var gridLayout = manager.GetXGridLayout?.Invoke() ?? manager.XGridLayout;
            if (gridLayout != null)
            {
                project.Add(new XElement("GridLayout", gridLayout));
            }

            try
            {
                project.Save(filePath);
                return true;
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a project file into a new manager. False, and no manager, when it cannot be read.
        /// </summary>
        public static bool TryLoad(IStorageContext context, string filePath, out ModalAnalysisManager manager)
        {
            manager = null;
            try
            {
                var project = XElement.Load(filePath);
                var page = project.Element("PageFormat");
                var contents = project.Element("Contents");
                var files = project.Element("MeasurementFiles");
                if (page == null || contents == null || files == null)
                {
                    return false;
                }

                var loaded = new ModalAnalysisManager
                {
                    PageFormat = new PageFormat((double)page.Attribute("Width"), (double)page.Attribute("Height"),
                                                (double)page.Attribute("Left"), (double)page.Attribute("Top"),
                                                (double)page.Attribute("Right"), (double)page.Attribute("Bottom")),
                    XGridLayout = project.Element("GridLayout")?.Elements().FirstOrDefault()
                };
                loaded.ContentsManager.ContentsConfig.HorizontalCount = (int)contents.Attribute("HorizontalCount");
                loaded.ContentsManager.ContentsConfig.VerticalCount = (int)contents.Attribute("VerticalCount");
                loaded.ContentsManager.ContentsConfig.IsEditing = (bool)contents.Attribute("IsEditing");
                loaded.RawDataValidator.MeasPointLibraryPath = project.GetStringFromElement("MeasPointLibraryPath");
                loaded.RawDataValidator.ReplaceChannels(files.Elements("File").Select(f => f.Value));
                manager = loaded;
                return true;
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException || ex is System.Xml.XmlException || ex is FormatException
                                       || ex is ArgumentException)
            {
                return false;
            }
        }
    }
}
