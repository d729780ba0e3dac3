namespace NorleZo.ArtemiSuite.ModalAnalysis.Properties {
    /// <summary>
    ///   Ein stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ModalAnalysis_Module_Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ModalAnalysis_Module_Strings() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NorleZo.ArtemiSuite.ModalAnalysis.Properties.ModalAnalysis_Module_Stri" +
                            "ngs", typeof(ModalAnalysis_Module_Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Edit contents mode ähnelt.
        /// </summary>
        public static string Cmd_ContentsEditModus {
            get {
                return ResourceManager.GetString("Cmd_ContentsEditModus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Export video ähnelt.
        /// </summary>
        public static string Cmd_ExportVideo {
            get {
                return ResourceManager.GetString("Cmd_ExportVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maximize content ähnelt.
        /// </summary>
        public static string Cmd_Maximize {
            get {
                return ResourceManager.GetString("Cmd_Maximize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Refresh animation ähnelt.
        /// </summary>
        public static string Cmd_Refresh {
            get {
                return ResourceManager.GetString("Cmd_Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Swap degrees of freedom ähnelt.
        /// </summary>
        public static string Cmd_SwapDOFs {
            get {
                return ResourceManager.GetString("Cmd_SwapDOFs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Edit contents instead of animating ähnelt.
        /// </summary>
        public static string Descr_ToolTip_ContentsEditModus {
            get {
                return ResourceManager.GetString("Descr_ToolTip_ContentsEditModus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exports animations as videos ähnelt.
        /// </summary>
        public static string Descr_ToolTip_ExportVideos {
            get {
                return ResourceManager.GetString("Descr_ToolTip_ExportVideos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maximizes the content to fill the entire analysis window ähnelt.
        /// </summary>
        public static string Descr_Tooltip_MaximizeContent {
            get {
                return ResourceManager.GetString("Descr_Tooltip_MaximizeContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Specifies the number columns. ähnelt.
        /// </summary>
        public static string Descr_ToolTip_NumberOfColumns {
            get {
                return ResourceManager.GetString("Descr_ToolTip_NumberOfColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Specifies the number rows. ähnelt.
        /// </summary>
        public static string Descr_ToolTip_NumberOfRows {
            get {
                return ResourceManager.GetString("Descr_ToolTip_NumberOfRows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Refreshes the animation viewer with the current animation configuration ähnelt.
        /// </summary>
        public static string Descr_Tooltip_Refresh {
            get {
                return ResourceManager.GetString("Descr_Tooltip_Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Swap degrees of freedom ähnelt.
        /// </summary>
        public static string Descr_Undo_DOFsSwapped {
            get {
                return ResourceManager.GetString("Descr_Undo_DOFsSwapped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value of {0} changed ähnelt.
        /// </summary>
        public static string Descr_UndoAction_ValueOf0Changed {
            get {
                return ResourceManager.GetString("Descr_UndoAction_ValueOf0Changed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Displays the modal analysis document within a view of Artemis Suite ähnelt.
        /// </summary>
        public static string Descr_UserLogger {
            get {
                return ResourceManager.GetString("Descr_UserLogger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Channel selection ähnelt.
        /// </summary>
        public static string Label_ChannelSelection {
            get {
                return ResourceManager.GetString("Label_ChannelSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Edit contents ähnelt.
        /// </summary>
        public static string Label_EditContents {
            get {
                return ResourceManager.GetString("Label_EditContents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of Columns ähnelt.
        /// </summary>
        public static string Label_NumberOfColumns {
            get {
                return ResourceManager.GetString("Label_NumberOfColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number of Rows ähnelt.
        /// </summary>
        public static string Label_NumberOfRows {
            get {
                return ResourceManager.GetString("Label_NumberOfRows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cursor coupling ähnelt.
        /// </summary>
        public static string Label_PropPage_Coupling {
            get {
                return ResourceManager.GetString("Label_PropPage_Coupling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Clock ähnelt.
        /// </summary>
        public static string Label_PropPage_CouplingState_Clock {
            get {
                return ResourceManager.GetString("Label_PropPage_CouplingState_Clock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color band axis ähnelt.
        /// </summary>
        public static string Label_PropPage_CouplingState_ColorBandAxis {
            get {
                return ResourceManager.GetString("Label_PropPage_CouplingState_ColorBandAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Motion axis ähnelt.
        /// </summary>
        public static string Label_PropPage_CouplingState_MotionAxis {
            get {
                return ResourceManager.GetString("Label_PropPage_CouplingState_MotionAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 3D-View ähnelt.
        /// </summary>
        public static string Label_PropPage_CouplingState_View {
            get {
                return ResourceManager.GetString("Label_PropPage_CouplingState_View", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Repair ähnelt.
        /// </summary>
        public static string Label_Repair {
            get {
                return ResourceManager.GetString("Label_Repair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Source Channel ähnelt.
        /// </summary>
        public static string Label_SourceChannel {
            get {
                return ResourceManager.GetString("Label_SourceChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Displays the modal analysis document within a view of Artemis Suite ähnelt.
        /// </summary>
        public static string ModalAnalysis_Description {
            get {
                return ResourceManager.GetString("ModalAnalysis_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Modal Analysis Document ähnelt.
        /// </summary>
        public static string ModalAnalysis_DocumentType {
            get {
                return ResourceManager.GetString("ModalAnalysis_DocumentType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 02506FA0-ED63-45d2-B0C5-807868C9854C ähnelt.
        /// </summary>
        public static string ModalAnalysis_FactoryId {
            get {
                return ResourceManager.GetString("ModalAnalysis_FactoryId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Animation Export ähnelt.
        /// </summary>
        public static string Title_DocumentExport {
            get {
                return ResourceManager.GetString("Title_DocumentExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Modal Analysis ähnelt.
        /// </summary>
        public static string Title_ModuleName {
            get {
                return ResourceManager.GetString("Title_ModuleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exporting Video ähnelt.
        /// </summary>
        public static string Title_Progress_ExportingVideo {
            get {
                return ResourceManager.GetString("Title_Progress_ExportingVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Modal Analysis ähnelt.
        /// </summary>
        public static string Title_PropertyPage {
            get {
                return ResourceManager.GetString("Title_PropertyPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save Modal Animation As ähnelt.
        /// </summary>
        public static string Title_SaveDialog {
            get {
                return ResourceManager.GetString("Title_SaveDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Data Source ähnelt.
        /// </summary>
        public static string Title_SourceDataSelection {
            get {
                return ResourceManager.GetString("Title_SourceDataSelection", resourceCulture);
            }
        }
    }
}
