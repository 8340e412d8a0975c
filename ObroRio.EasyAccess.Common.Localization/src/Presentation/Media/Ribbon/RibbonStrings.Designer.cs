namespace ObroRio.EasyAccess.Common.Localization.Presentation.Media.Ribbon {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class RibbonStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RibbonStrings() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObroRio.EasyAccess.Common.Localization.Presentation.Media.Ribbon.RibbonS" +
                            "trings", typeof(RibbonStrings).Assembly);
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
        
        public static string AddMediaCaption {
            get {
                return ResourceManager.GetString("AddMediaCaption", resourceCulture);
            }
        }
        
        public static string AddMediaHint {
            get {
                return ResourceManager.GetString("AddMediaHint", resourceCulture);
            }
        }
        
        public static string AssignAccessProfileToMediumCaption {
            get {
                return ResourceManager.GetString("AssignAccessProfileToMediumCaption", resourceCulture);
            }
        }
        
        public static string AssignAccessProfileToMediumHint {
            get {
                return ResourceManager.GetString("AssignAccessProfileToMediumHint", resourceCulture);
            }
        }
        
        public static string AssignMediumToManagementStatusCaption {
            get {
                return ResourceManager.GetString("AssignMediumToManagementStatusCaption", resourceCulture);
            }
        }
        
        public static string AssignMediumToManagementStatusHint {
            get {
                return ResourceManager.GetString("AssignMediumToManagementStatusHint", resourceCulture);
            }
        }
        
        public static string DeleteMediaCaption {
            get {
                return ResourceManager.GetString("DeleteMediaCaption", resourceCulture);
            }
        }
        
        public static string DeleteMediaHint {
            get {
                return ResourceManager.GetString("DeleteMediaHint", resourceCulture);
            }
        }
        
        public static string DesignationReorderCaption {
            get {
                return ResourceManager.GetString("DesignationReorderCaption", resourceCulture);
            }
        }
        
        public static string DesignationReorderHint {
            get {
                return ResourceManager.GetString("DesignationReorderHint", resourceCulture);
            }
        }
        
        public static string DuplicateMediaCaption {
            get {
                return ResourceManager.GetString("DuplicateMediaCaption", resourceCulture);
            }
        }
        
        public static string DuplicateMediaCaptionHint {
            get {
                return ResourceManager.GetString("DuplicateMediaCaptionHint", resourceCulture);
            }
        }
        
        public static string GiveOutMediumCaption {
            get {
                return ResourceManager.GetString("GiveOutMediumCaption", resourceCulture);
            }
        }
        
        public static string GiveOutMediumHint {
            get {
                return ResourceManager.GetString("GiveOutMediumHint", resourceCulture);
            }
        }
        
        public static string LostMediumWizardCaption {
            get {
                return ResourceManager.GetString("LostMediumWizardCaption", resourceCulture);
            }
        }
        
        public static string LostMediumWizardHint {
            get {
                return ResourceManager.GetString("LostMediumWizardHint", resourceCulture);
            }
        }
        
        public static string MassModifyElectronicComponentCaption {
            get {
                return ResourceManager.GetString("MassModifyElectronicComponentCaption", resourceCulture);
            }
        }
        
        public static string MassModifyElectronicComponentHint {
            get {
                return ResourceManager.GetString("MassModifyElectronicComponentHint", resourceCulture);
            }
        }
        
        public static string MassModifyMediaCaption {
            get {
                return ResourceManager.GetString("MassModifyMediaCaption", resourceCulture);
            }
        }
        
        public static string MassModifyMediaHint {
            get {
                return ResourceManager.GetString("MassModifyMediaHint", resourceCulture);
            }
        }
        
        public static string MediaDepotListCaption {
            get {
                return ResourceManager.GetString("MediaDepotListCaption", resourceCulture);
            }
        }
        
        public static string MediaDepotListHint {
            get {
                return ResourceManager.GetString("MediaDepotListHint", resourceCulture);
            }
        }
        
        public static string MediaGroup {
            get {
                return ResourceManager.GetString("MediaGroup", resourceCulture);
            }
        }
        
        public static string MediaTab {
            get {
                return ResourceManager.GetString("MediaTab", resourceCulture);
            }
        }
        
        public static string ModifyMediaCaption {
            get {
                return ResourceManager.GetString("ModifyMediaCaption", resourceCulture);
            }
        }
        
        public static string ModifyMediaHint {
            get {
                return ResourceManager.GetString("ModifyMediaHint", resourceCulture);
            }
        }
        
        public static string SelectMediumFullJobsCaption {
            get {
                return ResourceManager.GetString("SelectMediumFullJobsCaption", resourceCulture);
            }
        }
        
        public static string SelectMediumFullJobsHint {
            get {
                return ResourceManager.GetString("SelectMediumFullJobsHint", resourceCulture);
            }
        }
        
        public static string SelectMediumLiveJobsCaption {
            get {
                return ResourceManager.GetString("SelectMediumLiveJobsCaption", resourceCulture);
            }
        }
        
        public static string SelectMediumLiveJobsHint {
            get {
                return ResourceManager.GetString("SelectMediumLiveJobsHint", resourceCulture);
            }
        }
    }
}
