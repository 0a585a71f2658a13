namespace IAStorViewModel.L10N {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class IAStorViewModel {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal IAStorViewModel() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("IAStorViewModel.L10N.IAStorViewModel", typeof(IAStorViewModel).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string U_1_0_391 {
            get {
                return ResourceManager.GetString("U_1_0_391", resourceCulture);
            }
        }

        public static string U_1_0_392 {
            get {
                return ResourceManager.GetString("U_1_0_392", resourceCulture);
            }
        }

        public static string COERCION_WARNING_2 {
            get {
                return ResourceManager.GetString("COERCION_WARNING_2", resourceCulture);
            }
        }

        public static string INTEL_OPTANE_MEMORY_PAGE_HERE {
            get {
                return ResourceManager.GetString("INTEL_OPTANE_MEMORY_PAGE_HERE", resourceCulture);
            }
        }

        public static string PINNING_APP_INFO {
            get {
                return ResourceManager.GetString("PINNING_APP_INFO", resourceCulture);
            }
        }

        public static string PINNING_APP_REFRESH_ERROR {
            get {
                return ResourceManager.GetString("PINNING_APP_REFRESH_ERROR", resourceCulture);
            }
        }

        public static string PINNING_APP_TAB_TITLE {
            get {
                return ResourceManager.GetString("PINNING_APP_TAB_TITLE", resourceCulture);
            }
        }

        public static string PINNING_AVAIL_COMMUNICATION_ERROR {
            get {
                return ResourceManager.GetString("PINNING_AVAIL_COMMUNICATION_ERROR", resourceCulture);
            }
        }

        public static string PINNING_AVAIL_DATA_DRIVE {
            get {
                return ResourceManager.GetString("PINNING_AVAIL_DATA_DRIVE", resourceCulture);
            }
        }

        public static string PINNING_AVAIL_IN_PROGRESS {
            get {
                return ResourceManager.GetString("PINNING_AVAIL_IN_PROGRESS", resourceCulture);
            }
        }

        public static string PINNING_AVAIL_OPTANE_DISABLED {
            get {
                return ResourceManager.GetString("PINNING_AVAIL_OPTANE_DISABLED", resourceCulture);
            }
        }

        public static string PINNING_AVAIL_SMALL_CACHE {
            get {
                return ResourceManager.GetString("PINNING_AVAIL_SMALL_CACHE", resourceCulture);
            }
        }

        public static string PINNING_AVAIL_SMALL_SKU {
            get {
                return ResourceManager.GetString("PINNING_AVAIL_SMALL_SKU", resourceCulture);
            }
        }

        public static string PINNING_AVAIL_UNKNOWN_ISSUE {
            get {
                return ResourceManager.GetString("PINNING_AVAIL_UNKNOWN_ISSUE", resourceCulture);
            }
        }

        public static string PINNING_BUSY_MSG_REFRESH {
            get {
                return ResourceManager.GetString("PINNING_BUSY_MSG_REFRESH", resourceCulture);
            }
        }

        public static string PINNING_BUSY_MSG_UNPIN {
            get {
                return ResourceManager.GetString("PINNING_BUSY_MSG_UNPIN", resourceCulture);
            }
        }

        public static string PINNING_CACHE_TOO_SMALL_INFO {
            get {
                return ResourceManager.GetString("PINNING_CACHE_TOO_SMALL_INFO", resourceCulture);
            }
        }

        public static string PINNING_DISABLED_HEADER {
            get {
                return ResourceManager.GetString("PINNING_DISABLED_HEADER", resourceCulture);
            }
        }

        public static string PINNING_FILE_HEADER {
            get {
                return ResourceManager.GetString("PINNING_FILE_HEADER", resourceCulture);
            }
        }

        public static string PINNING_FILE_INFO {
            get {
                return ResourceManager.GetString("PINNING_FILE_INFO", resourceCulture);
            }
        }

        public static string PINNING_FILE_REFRESH_ERROR {
            get {
                return ResourceManager.GetString("PINNING_FILE_REFRESH_ERROR", resourceCulture);
            }
        }

        public static string PINNING_FILE_TAB_TITLE {
            get {
                return ResourceManager.GetString("PINNING_FILE_TAB_TITLE", resourceCulture);
            }
        }

        public static string PINNING_MAIN_HEADER {
            get {
                return ResourceManager.GetString("PINNING_MAIN_HEADER", resourceCulture);
            }
        }

        public static string PINNING_MAIN_INFO {
            get {
                return ResourceManager.GetString("PINNING_MAIN_INFO", resourceCulture);
            }
        }

        public static string PINNING_NO_APPS_PINNED {
            get {
                return ResourceManager.GetString("PINNING_NO_APPS_PINNED", resourceCulture);
            }
        }

        public static string PINNING_NO_FILES_PINNED {
            get {
                return ResourceManager.GetString("PINNING_NO_FILES_PINNED", resourceCulture);
            }
        }

        public static string PINNING_PIN_APP_BUTTON {
            get {
                return ResourceManager.GetString("PINNING_PIN_APP_BUTTON", resourceCulture);
            }
        }

        public static string PINNING_PIN_FILE_BUTTON {
            get {
                return ResourceManager.GetString("PINNING_PIN_FILE_BUTTON", resourceCulture);
            }
        }

        public static string PINNING_PIN_FOLDER_BUTTON {
            get {
                return ResourceManager.GetString("PINNING_PIN_FOLDER_BUTTON", resourceCulture);
            }
        }

        public static string PINNING_STATS_HEADER {
            get {
                return ResourceManager.GetString("PINNING_STATS_HEADER", resourceCulture);
            }
        }

        public static string PINNING_STATS_SYSTEM_FILES {
            get {
                return ResourceManager.GetString("PINNING_STATS_SYSTEM_FILES", resourceCulture);
            }
        }

        public static string PINNING_STATS_TOOLTIP {
            get {
                return ResourceManager.GetString("PINNING_STATS_TOOLTIP", resourceCulture);
            }
        }

        public static string PINNING_STATS_TOP_ACCESSED {
            get {
                return ResourceManager.GetString("PINNING_STATS_TOP_ACCESSED", resourceCulture);
            }
        }

        public static string PINNING_STATS_UNALLOCATED {
            get {
                return ResourceManager.GetString("PINNING_STATS_UNALLOCATED", resourceCulture);
            }
        }

        public static string PINNING_STATS_USER_PINNED {
            get {
                return ResourceManager.GetString("PINNING_STATS_USER_PINNED", resourceCulture);
            }
        }

        public static string PINNING_TAB_TITLE {
            get {
                return ResourceManager.GetString("PINNING_TAB_TITLE", resourceCulture);
            }
        }

        public static string PINNING_UNABLE_TO_PIN_HEADER {
            get {
                return ResourceManager.GetString("PINNING_UNABLE_TO_PIN_HEADER", resourceCulture);
            }
        }

        public static string PINNING_UNPIN_BUTTON {
            get {
                return ResourceManager.GetString("PINNING_UNPIN_BUTTON", resourceCulture);
            }
        }

        public static string PINNING_UP_BUTTON_TOOLTIP {
            get {
                return ResourceManager.GetString("PINNING_UP_BUTTON_TOOLTIP", resourceCulture);
            }
        }

        public static string UD_1_0_1 {
            get {
                return ResourceManager.GetString("UD_1_0_1", resourceCulture);
            }
        }

        public static string UD_1_0_10 {
            get {
                return ResourceManager.GetString("UD_1_0_10", resourceCulture);
            }
        }

        public static string UD_1_0_100 {
            get {
                return ResourceManager.GetString("UD_1_0_100", resourceCulture);
            }
        }

        public static string UD_1_0_101 {
            get {
                return ResourceManager.GetString("UD_1_0_101", resourceCulture);
            }
        }

        public static string UD_1_0_102 {
            get {
                return ResourceManager.GetString("UD_1_0_102", resourceCulture);
            }
        }

        public static string UD_1_0_103 {
            get {
                return ResourceManager.GetString("UD_1_0_103", resourceCulture);
            }
        }

        public static string UD_1_0_116 {
            get {
                return ResourceManager.GetString("UD_1_0_116", resourceCulture);
            }
        }

        public static string UD_1_0_117 {
            get {
                return ResourceManager.GetString("UD_1_0_117", resourceCulture);
            }
        }

        public static string UD_1_0_119 {
            get {
                return ResourceManager.GetString("UD_1_0_119", resourceCulture);
            }
        }

        public static string UD_1_0_120 {
            get {
                return ResourceManager.GetString("UD_1_0_120", resourceCulture);
            }
        }

        public static string UD_1_0_121 {
            get {
                return ResourceManager.GetString("UD_1_0_121", resourceCulture);
            }
        }

        public static string UD_1_0_123 {
            get {
                return ResourceManager.GetString("UD_1_0_123", resourceCulture);
            }
        }

        public static string UD_1_0_124 {
            get {
                return ResourceManager.GetString("UD_1_0_124", resourceCulture);
            }
        }

        public static string UD_1_0_125 {
            get {
                return ResourceManager.GetString("UD_1_0_125", resourceCulture);
            }
        }

        public static string UD_1_0_126 {
            get {
                return ResourceManager.GetString("UD_1_0_126", resourceCulture);
            }
        }

        public static string UD_1_0_181 {
            get {
                return ResourceManager.GetString("UD_1_0_181", resourceCulture);
            }
        }

        public static string UD_1_0_182 {
            get {
                return ResourceManager.GetString("UD_1_0_182", resourceCulture);
            }
        }

        public static string UD_1_0_185 {
            get {
                return ResourceManager.GetString("UD_1_0_185", resourceCulture);
            }
        }

        public static string UD_1_0_197 {
            get {
                return ResourceManager.GetString("UD_1_0_197", resourceCulture);
            }
        }

        public static string UD_1_0_198 {
            get {
                return ResourceManager.GetString("UD_1_0_198", resourceCulture);
            }
        }

        public static string UD_1_0_199 {
            get {
                return ResourceManager.GetString("UD_1_0_199", resourceCulture);
            }
        }

        public static string UD_1_0_1991 {
            get {
                return ResourceManager.GetString("UD_1_0_1991", resourceCulture);
            }
        }

        public static string UD_1_0_1992 {
            get {
                return ResourceManager.GetString("UD_1_0_1992", resourceCulture);
            }
        }

        public static string UD_1_0_1993 {
            get {
                return ResourceManager.GetString("UD_1_0_1993", resourceCulture);
            }
        }

        public static string UD_1_0_1994 {
            get {
                return ResourceManager.GetString("UD_1_0_1994", resourceCulture);
            }
        }

        public static string UD_1_0_1995 {
            get {
                return ResourceManager.GetString("UD_1_0_1995", resourceCulture);
            }
        }

        public static string UD_1_0_1996 {
            get {
                return ResourceManager.GetString("UD_1_0_1996", resourceCulture);
            }
        }

        public static string UD_1_0_1997 {
            get {
                return ResourceManager.GetString("UD_1_0_1997", resourceCulture);
            }
        }

        public static string UD_1_0_1998 {
            get {
                return ResourceManager.GetString("UD_1_0_1998", resourceCulture);
            }
        }

        public static string UD_1_0_251 {
            get {
                return ResourceManager.GetString("UD_1_0_251", resourceCulture);
            }
        }

        public static string UD_1_0_252 {
            get {
                return ResourceManager.GetString("UD_1_0_252", resourceCulture);
            }
        }

        public static string UD_1_0_260 {
            get {
                return ResourceManager.GetString("UD_1_0_260", resourceCulture);
            }
        }

        public static string UD_1_0_261 {
            get {
                return ResourceManager.GetString("UD_1_0_261", resourceCulture);
            }
        }

        public static string UD_1_0_262 {
            get {
                return ResourceManager.GetString("UD_1_0_262", resourceCulture);
            }
        }

        public static string UD_1_0_263 {
            get {
                return ResourceManager.GetString("UD_1_0_263", resourceCulture);
            }
        }

        public static string UD_1_0_264 {
            get {
                return ResourceManager.GetString("UD_1_0_264", resourceCulture);
            }
        }

        public static string UD_1_0_265 {
            get {
                return ResourceManager.GetString("UD_1_0_265", resourceCulture);
            }
        }

        public static string UD_1_0_270 {
            get {
                return ResourceManager.GetString("UD_1_0_270", resourceCulture);
            }
        }

        public static string UD_1_0_271 {
            get {
                return ResourceManager.GetString("UD_1_0_271", resourceCulture);
            }
        }

        public static string UD_1_0_272 {
            get {
                return ResourceManager.GetString("UD_1_0_272", resourceCulture);
            }
        }

        public static string UD_1_0_273 {
            get {
                return ResourceManager.GetString("UD_1_0_273", resourceCulture);
            }
        }

        public static string UD_1_0_274 {
            get {
                return ResourceManager.GetString("UD_1_0_274", resourceCulture);
            }
        }

        public static string UD_1_0_275 {
            get {
                return ResourceManager.GetString("UD_1_0_275", resourceCulture);
            }
        }

        public static string UD_1_0_311 {
            get {
                return ResourceManager.GetString("UD_1_0_311", resourceCulture);
            }
        }

        public static string UD_1_0_312 {
            get {
                return ResourceManager.GetString("UD_1_0_312", resourceCulture);
            }
        }

        public static string UD_1_0_313 {
            get {
                return ResourceManager.GetString("UD_1_0_313", resourceCulture);
            }
        }

        public static string UD_1_0_320 {
            get {
                return ResourceManager.GetString("UD_1_0_320", resourceCulture);
            }
        }

        public static string UD_1_0_321 {
            get {
                return ResourceManager.GetString("UD_1_0_321", resourceCulture);
            }
        }

        public static string UD_1_0_322 {
            get {
                return ResourceManager.GetString("UD_1_0_322", resourceCulture);
            }
        }

        public static string UD_1_0_323 {
            get {
                return ResourceManager.GetString("UD_1_0_323", resourceCulture);
            }
        }

        public static string UD_1_0_324 {
            get {
                return ResourceManager.GetString("UD_1_0_324", resourceCulture);
            }
        }

        public static string UD_1_0_325 {
            get {
                return ResourceManager.GetString("UD_1_0_325", resourceCulture);
            }
        }

        public static string UD_1_0_390 {
            get {
                return ResourceManager.GetString("UD_1_0_390", resourceCulture);
            }
        }

        public static string UD_1_0_400 {
            get {
                return ResourceManager.GetString("UD_1_0_400", resourceCulture);
            }
        }

        public static string UD_1_0_401 {
            get {
                return ResourceManager.GetString("UD_1_0_401", resourceCulture);
            }
        }

        public static string UD_1_0_402 {
            get {
                return ResourceManager.GetString("UD_1_0_402", resourceCulture);
            }
        }

        public static string UD_1_0_86 {
            get {
                return ResourceManager.GetString("UD_1_0_86", resourceCulture);
            }
        }

        public static string UD_1_0_87 {
            get {
                return ResourceManager.GetString("UD_1_0_87", resourceCulture);
            }
        }

        public static string UD_1_0_88 {
            get {
                return ResourceManager.GetString("UD_1_0_88", resourceCulture);
            }
        }

        public static string UD_1_0_96 {
            get {
                return ResourceManager.GetString("UD_1_0_96", resourceCulture);
            }
        }

        public static string UD_1_0_98 {
            get {
                return ResourceManager.GetString("UD_1_0_98", resourceCulture);
            }
        }

        public static string UD_1_0_99 {
            get {
                return ResourceManager.GetString("UD_1_0_99", resourceCulture);
            }
        }

        public static string UD_10_5_186 {
            get {
                return ResourceManager.GetString("UD_10_5_186", resourceCulture);
            }
        }

        public static string UD_10_5_190 {
            get {
                return ResourceManager.GetString("UD_10_5_190", resourceCulture);
            }
        }

        public static string UD_10_5_204 {
            get {
                return ResourceManager.GetString("UD_10_5_204", resourceCulture);
            }
        }

        public static string UD_10_5_36 {
            get {
                return ResourceManager.GetString("UD_10_5_36", resourceCulture);
            }
        }

        public static string UD_10_5_37 {
            get {
                return ResourceManager.GetString("UD_10_5_37", resourceCulture);
            }
        }

        public static string UD_10_5_38 {
            get {
                return ResourceManager.GetString("UD_10_5_38", resourceCulture);
            }
        }

        public static string UD_10_5_40 {
            get {
                return ResourceManager.GetString("UD_10_5_40", resourceCulture);
            }
        }

        public static string UD_10_5_410 {
            get {
                return ResourceManager.GetString("UD_10_5_410", resourceCulture);
            }
        }

        public static string UD_10_5_42 {
            get {
                return ResourceManager.GetString("UD_10_5_42", resourceCulture);
            }
        }

        public static string UD_10_5_44 {
            get {
                return ResourceManager.GetString("UD_10_5_44", resourceCulture);
            }
        }

        public static string UD_10_5_45 {
            get {
                return ResourceManager.GetString("UD_10_5_45", resourceCulture);
            }
        }

        public static string UD_10_5_46 {
            get {
                return ResourceManager.GetString("UD_10_5_46", resourceCulture);
            }
        }

        public static string UD_10_5_47 {
            get {
                return ResourceManager.GetString("UD_10_5_47", resourceCulture);
            }
        }

        public static string UD_10_5_48 {
            get {
                return ResourceManager.GetString("UD_10_5_48", resourceCulture);
            }
        }

        public static string UD_10_5_83 {
            get {
                return ResourceManager.GetString("UD_10_5_83", resourceCulture);
            }
        }

        public static string UD_11_1_10 {
            get {
                return ResourceManager.GetString("UD_11_1_10", resourceCulture);
            }
        }

        public static string UD_11_5_112 {
            get {
                return ResourceManager.GetString("UD_11_5_112", resourceCulture);
            }
        }

        public static string UD_11_5_113 {
            get {
                return ResourceManager.GetString("UD_11_5_113", resourceCulture);
            }
        }

        public static string UD_11_5_114 {
            get {
                return ResourceManager.GetString("UD_11_5_114", resourceCulture);
            }
        }

        public static string UD_11_5_115 {
            get {
                return ResourceManager.GetString("UD_11_5_115", resourceCulture);
            }
        }

        public static string UD_12_0_200 {
            get {
                return ResourceManager.GetString("UD_12_0_200", resourceCulture);
            }
        }

        public static string UD_12_0_201 {
            get {
                return ResourceManager.GetString("UD_12_0_201", resourceCulture);
            }
        }

        public static string UD_12_0_202 {
            get {
                return ResourceManager.GetString("UD_12_0_202", resourceCulture);
            }
        }

        public static string UD_12_0_203 {
            get {
                return ResourceManager.GetString("UD_12_0_203", resourceCulture);
            }
        }

        public static string UD_12_0_204 {
            get {
                return ResourceManager.GetString("UD_12_0_204", resourceCulture);
            }
        }

        public static string UD_12_0_207 {
            get {
                return ResourceManager.GetString("UD_12_0_207", resourceCulture);
            }
        }

        public static string UD_9_5_251 {
            get {
                return ResourceManager.GetString("UD_9_5_251", resourceCulture);
            }
        }

        public static string UD_9_5_252 {
            get {
                return ResourceManager.GetString("UD_9_5_252", resourceCulture);
            }
        }

        public static string UH_1_0_1 {
            get {
                return ResourceManager.GetString("UH_1_0_1", resourceCulture);
            }
        }

        public static string UH_1_0_10 {
            get {
                return ResourceManager.GetString("UH_1_0_10", resourceCulture);
            }
        }

        public static string UH_1_0_100 {
            get {
                return ResourceManager.GetString("UH_1_0_100", resourceCulture);
            }
        }

        public static string UH_1_0_101 {
            get {
                return ResourceManager.GetString("UH_1_0_101", resourceCulture);
            }
        }

        public static string UH_1_0_102 {
            get {
                return ResourceManager.GetString("UH_1_0_102", resourceCulture);
            }
        }

        public static string UH_1_0_103 {
            get {
                return ResourceManager.GetString("UH_1_0_103", resourceCulture);
            }
        }

        public static string UH_1_0_104 {
            get {
                return ResourceManager.GetString("UH_1_0_104", resourceCulture);
            }
        }

        public static string UH_1_0_105 {
            get {
                return ResourceManager.GetString("UH_1_0_105", resourceCulture);
            }
        }

        public static string UH_1_0_11 {
            get {
                return ResourceManager.GetString("UH_1_0_11", resourceCulture);
            }
        }

        public static string UH_1_0_12 {
            get {
                return ResourceManager.GetString("UH_1_0_12", resourceCulture);
            }
        }

        public static string UH_1_0_120 {
            get {
                return ResourceManager.GetString("UH_1_0_120", resourceCulture);
            }
        }

        public static string UH_1_0_121 {
            get {
                return ResourceManager.GetString("UH_1_0_121", resourceCulture);
            }
        }

        public static string UH_1_0_13 {
            get {
                return ResourceManager.GetString("UH_1_0_13", resourceCulture);
            }
        }

        public static string UH_1_0_130 {
            get {
                return ResourceManager.GetString("UH_1_0_130", resourceCulture);
            }
        }

        public static string UH_1_0_131 {
            get {
                return ResourceManager.GetString("UH_1_0_131", resourceCulture);
            }
        }

        public static string UH_1_0_132 {
            get {
                return ResourceManager.GetString("UH_1_0_132", resourceCulture);
            }
        }

        public static string UH_1_0_133 {
            get {
                return ResourceManager.GetString("UH_1_0_133", resourceCulture);
            }
        }

        public static string UH_1_0_134 {
            get {
                return ResourceManager.GetString("UH_1_0_134", resourceCulture);
            }
        }

        public static string UH_1_0_135 {
            get {
                return ResourceManager.GetString("UH_1_0_135", resourceCulture);
            }
        }

        public static string UH_1_0_136 {
            get {
                return ResourceManager.GetString("UH_1_0_136", resourceCulture);
            }
        }

        public static string UH_1_0_138 {
            get {
                return ResourceManager.GetString("UH_1_0_138", resourceCulture);
            }
        }

        public static string UH_1_0_139 {
            get {
                return ResourceManager.GetString("UH_1_0_139", resourceCulture);
            }
        }

        public static string UH_1_0_14 {
            get {
                return ResourceManager.GetString("UH_1_0_14", resourceCulture);
            }
        }

        public static string UH_1_0_141 {
            get {
                return ResourceManager.GetString("UH_1_0_141", resourceCulture);
            }
        }

        public static string UH_1_0_142 {
            get {
                return ResourceManager.GetString("UH_1_0_142", resourceCulture);
            }
        }

        public static string UH_1_0_143 {
            get {
                return ResourceManager.GetString("UH_1_0_143", resourceCulture);
            }
        }

        public static string UH_1_0_15 {
            get {
                return ResourceManager.GetString("UH_1_0_15", resourceCulture);
            }
        }

        public static string UH_1_0_160 {
            get {
                return ResourceManager.GetString("UH_1_0_160", resourceCulture);
            }
        }

        public static string UH_1_0_161 {
            get {
                return ResourceManager.GetString("UH_1_0_161", resourceCulture);
            }
        }

        public static string UH_1_0_162 {
            get {
                return ResourceManager.GetString("UH_1_0_162", resourceCulture);
            }
        }

        public static string UH_1_0_163 {
            get {
                return ResourceManager.GetString("UH_1_0_163", resourceCulture);
            }
        }

        public static string UH_1_0_17 {
            get {
                return ResourceManager.GetString("UH_1_0_17", resourceCulture);
            }
        }

        public static string UH_1_0_172 {
            get {
                return ResourceManager.GetString("UH_1_0_172", resourceCulture);
            }
        }

        public static string UH_1_0_173 {
            get {
                return ResourceManager.GetString("UH_1_0_173", resourceCulture);
            }
        }

        public static string UH_1_0_177 {
            get {
                return ResourceManager.GetString("UH_1_0_177", resourceCulture);
            }
        }

        public static string UH_1_0_180 {
            get {
                return ResourceManager.GetString("UH_1_0_180", resourceCulture);
            }
        }

        public static string UH_1_0_182 {
            get {
                return ResourceManager.GetString("UH_1_0_182", resourceCulture);
            }
        }

        public static string UH_1_0_183 {
            get {
                return ResourceManager.GetString("UH_1_0_183", resourceCulture);
            }
        }

        public static string UH_1_0_190 {
            get {
                return ResourceManager.GetString("UH_1_0_190", resourceCulture);
            }
        }

        public static string UH_1_0_191 {
            get {
                return ResourceManager.GetString("UH_1_0_191", resourceCulture);
            }
        }

        public static string UH_1_0_192 {
            get {
                return ResourceManager.GetString("UH_1_0_192", resourceCulture);
            }
        }

        public static string UH_1_0_193 {
            get {
                return ResourceManager.GetString("UH_1_0_193", resourceCulture);
            }
        }

        public static string UH_1_0_194 {
            get {
                return ResourceManager.GetString("UH_1_0_194", resourceCulture);
            }
        }

        public static string UH_1_0_195 {
            get {
                return ResourceManager.GetString("UH_1_0_195", resourceCulture);
            }
        }

        public static string UH_1_0_2 {
            get {
                return ResourceManager.GetString("UH_1_0_2", resourceCulture);
            }
        }

        public static string UH_1_0_20 {
            get {
                return ResourceManager.GetString("UH_1_0_20", resourceCulture);
            }
        }

        public static string UH_1_0_21 {
            get {
                return ResourceManager.GetString("UH_1_0_21", resourceCulture);
            }
        }

        public static string UH_1_0_22 {
            get {
                return ResourceManager.GetString("UH_1_0_22", resourceCulture);
            }
        }

        public static string UH_1_0_23 {
            get {
                return ResourceManager.GetString("UH_1_0_23", resourceCulture);
            }
        }

        public static string UH_1_0_24 {
            get {
                return ResourceManager.GetString("UH_1_0_24", resourceCulture);
            }
        }

        public static string UH_1_0_25 {
            get {
                return ResourceManager.GetString("UH_1_0_25", resourceCulture);
            }
        }

        public static string UH_1_0_26 {
            get {
                return ResourceManager.GetString("UH_1_0_26", resourceCulture);
            }
        }

        public static string UH_1_0_29 {
            get {
                return ResourceManager.GetString("UH_1_0_29", resourceCulture);
            }
        }

        public static string UH_1_0_3 {
            get {
                return ResourceManager.GetString("UH_1_0_3", resourceCulture);
            }
        }

        public static string UH_1_0_30 {
            get {
                return ResourceManager.GetString("UH_1_0_30", resourceCulture);
            }
        }

        public static string UH_1_0_31 {
            get {
                return ResourceManager.GetString("UH_1_0_31", resourceCulture);
            }
        }

        public static string UH_1_0_32 {
            get {
                return ResourceManager.GetString("UH_1_0_32", resourceCulture);
            }
        }

        public static string UH_1_0_33 {
            get {
                return ResourceManager.GetString("UH_1_0_33", resourceCulture);
            }
        }

        public static string UH_1_0_34 {
            get {
                return ResourceManager.GetString("UH_1_0_34", resourceCulture);
            }
        }

        public static string UH_1_0_35 {
            get {
                return ResourceManager.GetString("UH_1_0_35", resourceCulture);
            }
        }

        public static string UH_1_0_36 {
            get {
                return ResourceManager.GetString("UH_1_0_36", resourceCulture);
            }
        }

        public static string UH_1_0_37 {
            get {
                return ResourceManager.GetString("UH_1_0_37", resourceCulture);
            }
        }

        public static string UH_1_0_38 {
            get {
                return ResourceManager.GetString("UH_1_0_38", resourceCulture);
            }
        }

        public static string UH_1_0_39 {
            get {
                return ResourceManager.GetString("UH_1_0_39", resourceCulture);
            }
        }

        public static string UH_1_0_4 {
            get {
                return ResourceManager.GetString("UH_1_0_4", resourceCulture);
            }
        }

        public static string UH_1_0_41 {
            get {
                return ResourceManager.GetString("UH_1_0_41", resourceCulture);
            }
        }

        public static string UH_1_0_42 {
            get {
                return ResourceManager.GetString("UH_1_0_42", resourceCulture);
            }
        }

        public static string UH_1_0_43 {
            get {
                return ResourceManager.GetString("UH_1_0_43", resourceCulture);
            }
        }

        public static string UH_1_0_45 {
            get {
                return ResourceManager.GetString("UH_1_0_45", resourceCulture);
            }
        }

        public static string UH_1_0_47 {
            get {
                return ResourceManager.GetString("UH_1_0_47", resourceCulture);
            }
        }

        public static string UH_1_0_48 {
            get {
                return ResourceManager.GetString("UH_1_0_48", resourceCulture);
            }
        }

        public static string UH_1_0_5 {
            get {
                return ResourceManager.GetString("UH_1_0_5", resourceCulture);
            }
        }

        public static string UH_1_0_50 {
            get {
                return ResourceManager.GetString("UH_1_0_50", resourceCulture);
            }
        }

        public static string UH_1_0_51 {
            get {
                return ResourceManager.GetString("UH_1_0_51", resourceCulture);
            }
        }

        public static string UH_1_0_52 {
            get {
                return ResourceManager.GetString("UH_1_0_52", resourceCulture);
            }
        }

        public static string UH_1_0_53 {
            get {
                return ResourceManager.GetString("UH_1_0_53", resourceCulture);
            }
        }

        public static string UH_1_0_54 {
            get {
                return ResourceManager.GetString("UH_1_0_54", resourceCulture);
            }
        }

        public static string UH_1_0_55 {
            get {
                return ResourceManager.GetString("UH_1_0_55", resourceCulture);
            }
        }

        public static string UH_1_0_57 {
            get {
                return ResourceManager.GetString("UH_1_0_57", resourceCulture);
            }
        }

        public static string UH_1_0_58 {
            get {
                return ResourceManager.GetString("UH_1_0_58", resourceCulture);
            }
        }

        public static string UH_1_0_6 {
            get {
                return ResourceManager.GetString("UH_1_0_6", resourceCulture);
            }
        }

        public static string UH_1_0_7 {
            get {
                return ResourceManager.GetString("UH_1_0_7", resourceCulture);
            }
        }

        public static string UH_1_0_70 {
            get {
                return ResourceManager.GetString("UH_1_0_70", resourceCulture);
            }
        }

        public static string UH_1_0_71 {
            get {
                return ResourceManager.GetString("UH_1_0_71", resourceCulture);
            }
        }

        public static string UH_1_0_72 {
            get {
                return ResourceManager.GetString("UH_1_0_72", resourceCulture);
            }
        }

        public static string UH_1_0_73 {
            get {
                return ResourceManager.GetString("UH_1_0_73", resourceCulture);
            }
        }

        public static string UH_1_0_8 {
            get {
                return ResourceManager.GetString("UH_1_0_8", resourceCulture);
            }
        }

        public static string UH_1_0_80 {
            get {
                return ResourceManager.GetString("UH_1_0_80", resourceCulture);
            }
        }

        public static string UH_1_0_81 {
            get {
                return ResourceManager.GetString("UH_1_0_81", resourceCulture);
            }
        }

        public static string UH_1_0_82 {
            get {
                return ResourceManager.GetString("UH_1_0_82", resourceCulture);
            }
        }

        public static string UH_1_0_83 {
            get {
                return ResourceManager.GetString("UH_1_0_83", resourceCulture);
            }
        }

        public static string UH_1_0_9 {
            get {
                return ResourceManager.GetString("UH_1_0_9", resourceCulture);
            }
        }

        public static string UH_1_0_90 {
            get {
                return ResourceManager.GetString("UH_1_0_90", resourceCulture);
            }
        }

        public static string UH_1_0_91 {
            get {
                return ResourceManager.GetString("UH_1_0_91", resourceCulture);
            }
        }

        public static string UH_1_0_92 {
            get {
                return ResourceManager.GetString("UH_1_0_92", resourceCulture);
            }
        }

        public static string UH_1_0_93 {
            get {
                return ResourceManager.GetString("UH_1_0_93", resourceCulture);
            }
        }

        public static string UH_1_0_94 {
            get {
                return ResourceManager.GetString("UH_1_0_94", resourceCulture);
            }
        }

        public static string UH_1_0_95 {
            get {
                return ResourceManager.GetString("UH_1_0_95", resourceCulture);
            }
        }

        public static string UH_1_0_96 {
            get {
                return ResourceManager.GetString("UH_1_0_96", resourceCulture);
            }
        }

        public static string UH_1_0_97 {
            get {
                return ResourceManager.GetString("UH_1_0_97", resourceCulture);
            }
        }

        public static string UH_1_0_98 {
            get {
                return ResourceManager.GetString("UH_1_0_98", resourceCulture);
            }
        }

        public static string UH_5_0_2 {
            get {
                return ResourceManager.GetString("UH_5_0_2", resourceCulture);
            }
        }

        public static string UH_5_0_3 {
            get {
                return ResourceManager.GetString("UH_5_0_3", resourceCulture);
            }
        }

        public static string UH_5_0_4 {
            get {
                return ResourceManager.GetString("UH_5_0_4", resourceCulture);
            }
        }

        public static string UH_9_5_40 {
            get {
                return ResourceManager.GetString("UH_9_5_40", resourceCulture);
            }
        }

        public static string UH_9_5_41 {
            get {
                return ResourceManager.GetString("UH_9_5_41", resourceCulture);
            }
        }

        public static string UH_9_5_42 {
            get {
                return ResourceManager.GetString("UH_9_5_42", resourceCulture);
            }
        }

        public static string UH_9_5_43 {
            get {
                return ResourceManager.GetString("UH_9_5_43", resourceCulture);
            }
        }

        public static string UH_9_5_44 {
            get {
                return ResourceManager.GetString("UH_9_5_44", resourceCulture);
            }
        }

        public static string UH_9_5_45 {
            get {
                return ResourceManager.GetString("UH_9_5_45", resourceCulture);
            }
        }

        public static string UH_9_5_46 {
            get {
                return ResourceManager.GetString("UH_9_5_46", resourceCulture);
            }
        }

        public static string UH_9_5_47 {
            get {
                return ResourceManager.GetString("UH_9_5_47", resourceCulture);
            }
        }

        public static string UH_9_5_50 {
            get {
                return ResourceManager.GetString("UH_9_5_50", resourceCulture);
            }
        }

        public static string UV_1_0_10 {
            get {
                return ResourceManager.GetString("UV_1_0_10", resourceCulture);
            }
        }

        public static string UV_1_0_11 {
            get {
                return ResourceManager.GetString("UV_1_0_11", resourceCulture);
            }
        }

        public static string UV_1_0_12 {
            get {
                return ResourceManager.GetString("UV_1_0_12", resourceCulture);
            }
        }

        public static string UV_1_0_13 {
            get {
                return ResourceManager.GetString("UV_1_0_13", resourceCulture);
            }
        }

        public static string UV_1_0_8 {
            get {
                return ResourceManager.GetString("UV_1_0_8", resourceCulture);
            }
        }

        public static string UV_1_0_9 {
            get {
                return ResourceManager.GetString("UV_1_0_9", resourceCulture);
            }
        }

        public static string UV_10_5_1 {
            get {
                return ResourceManager.GetString("UV_10_5_1", resourceCulture);
            }
        }

        public static string UV_10_5_10 {
            get {
                return ResourceManager.GetString("UV_10_5_10", resourceCulture);
            }
        }

        public static string UV_10_5_11 {
            get {
                return ResourceManager.GetString("UV_10_5_11", resourceCulture);
            }
        }

        public static string UV_10_5_12 {
            get {
                return ResourceManager.GetString("UV_10_5_12", resourceCulture);
            }
        }

        public static string UV_10_5_2 {
            get {
                return ResourceManager.GetString("UV_10_5_2", resourceCulture);
            }
        }

        public static string UV_10_5_21 {
            get {
                return ResourceManager.GetString("UV_10_5_21", resourceCulture);
            }
        }

        public static string UV_10_5_22 {
            get {
                return ResourceManager.GetString("UV_10_5_22", resourceCulture);
            }
        }

        public static string UV_10_5_23 {
            get {
                return ResourceManager.GetString("UV_10_5_23", resourceCulture);
            }
        }

        public static string UV_10_5_24 {
            get {
                return ResourceManager.GetString("UV_10_5_24", resourceCulture);
            }
        }

        public static string UV_10_5_25 {
            get {
                return ResourceManager.GetString("UV_10_5_25", resourceCulture);
            }
        }

        public static string UV_10_5_3 {
            get {
                return ResourceManager.GetString("UV_10_5_3", resourceCulture);
            }
        }

        public static string UV_10_5_31 {
            get {
                return ResourceManager.GetString("UV_10_5_31", resourceCulture);
            }
        }

        public static string UV_10_5_32 {
            get {
                return ResourceManager.GetString("UV_10_5_32", resourceCulture);
            }
        }

        public static string UV_10_5_33 {
            get {
                return ResourceManager.GetString("UV_10_5_33", resourceCulture);
            }
        }

        public static string UV_10_5_34 {
            get {
                return ResourceManager.GetString("UV_10_5_34", resourceCulture);
            }
        }

        public static string UV_10_5_35 {
            get {
                return ResourceManager.GetString("UV_10_5_35", resourceCulture);
            }
        }

        public static string UV_10_5_4 {
            get {
                return ResourceManager.GetString("UV_10_5_4", resourceCulture);
            }
        }

        public static string UV_10_5_49 {
            get {
                return ResourceManager.GetString("UV_10_5_49", resourceCulture);
            }
        }

        public static string UV_10_5_5 {
            get {
                return ResourceManager.GetString("UV_10_5_5", resourceCulture);
            }
        }

        public static string UV_10_5_50 {
            get {
                return ResourceManager.GetString("UV_10_5_50", resourceCulture);
            }
        }

        public static string UV_10_5_51 {
            get {
                return ResourceManager.GetString("UV_10_5_51", resourceCulture);
            }
        }

        public static string UV_10_5_6 {
            get {
                return ResourceManager.GetString("UV_10_5_6", resourceCulture);
            }
        }

        public static string UV_10_5_7 {
            get {
                return ResourceManager.GetString("UV_10_5_7", resourceCulture);
            }
        }

        public static string UV_10_5_8 {
            get {
                return ResourceManager.GetString("UV_10_5_8", resourceCulture);
            }
        }

        public static string UV_10_5_80 {
            get {
                return ResourceManager.GetString("UV_10_5_80", resourceCulture);
            }
        }

        public static string UV_10_5_81 {
            get {
                return ResourceManager.GetString("UV_10_5_81", resourceCulture);
            }
        }

        public static string UV_10_5_82 {
            get {
                return ResourceManager.GetString("UV_10_5_82", resourceCulture);
            }
        }

        public static string UV_10_5_83 {
            get {
                return ResourceManager.GetString("UV_10_5_83", resourceCulture);
            }
        }

        public static string UV_10_5_84 {
            get {
                return ResourceManager.GetString("UV_10_5_84", resourceCulture);
            }
        }

        public static string UV_10_5_85 {
            get {
                return ResourceManager.GetString("UV_10_5_85", resourceCulture);
            }
        }

        public static string UV_10_5_86 {
            get {
                return ResourceManager.GetString("UV_10_5_86", resourceCulture);
            }
        }

        public static string UV_10_5_9 {
            get {
                return ResourceManager.GetString("UV_10_5_9", resourceCulture);
            }
        }

        public static string UV_10_5_90 {
            get {
                return ResourceManager.GetString("UV_10_5_90", resourceCulture);
            }
        }

        public static string UV_11_5_1 {
            get {
                return ResourceManager.GetString("UV_11_5_1", resourceCulture);
            }
        }

        public static string UV_11_5_10 {
            get {
                return ResourceManager.GetString("UV_11_5_10", resourceCulture);
            }
        }

        public static string UV_11_5_11 {
            get {
                return ResourceManager.GetString("UV_11_5_11", resourceCulture);
            }
        }

        public static string UV_11_5_12 {
            get {
                return ResourceManager.GetString("UV_11_5_12", resourceCulture);
            }
        }

        public static string UV_11_5_13 {
            get {
                return ResourceManager.GetString("UV_11_5_13", resourceCulture);
            }
        }

        public static string UV_11_5_14 {
            get {
                return ResourceManager.GetString("UV_11_5_14", resourceCulture);
            }
        }

        public static string UV_11_5_15 {
            get {
                return ResourceManager.GetString("UV_11_5_15", resourceCulture);
            }
        }

        public static string UV_11_5_16 {
            get {
                return ResourceManager.GetString("UV_11_5_16", resourceCulture);
            }
        }

        public static string UV_11_5_17 {
            get {
                return ResourceManager.GetString("UV_11_5_17", resourceCulture);
            }
        }

        public static string UV_11_5_18 {
            get {
                return ResourceManager.GetString("UV_11_5_18", resourceCulture);
            }
        }

        public static string UV_11_5_19 {
            get {
                return ResourceManager.GetString("UV_11_5_19", resourceCulture);
            }
        }

        public static string UV_11_5_2 {
            get {
                return ResourceManager.GetString("UV_11_5_2", resourceCulture);
            }
        }

        public static string UV_11_5_20 {
            get {
                return ResourceManager.GetString("UV_11_5_20", resourceCulture);
            }
        }

        public static string UV_11_5_21 {
            get {
                return ResourceManager.GetString("UV_11_5_21", resourceCulture);
            }
        }

        public static string UV_11_5_22 {
            get {
                return ResourceManager.GetString("UV_11_5_22", resourceCulture);
            }
        }

        public static string UV_11_5_3 {
            get {
                return ResourceManager.GetString("UV_11_5_3", resourceCulture);
            }
        }

        public static string UV_11_5_4 {
            get {
                return ResourceManager.GetString("UV_11_5_4", resourceCulture);
            }
        }

        public static string UV_11_5_5 {
            get {
                return ResourceManager.GetString("UV_11_5_5", resourceCulture);
            }
        }

        public static string UV_11_5_6 {
            get {
                return ResourceManager.GetString("UV_11_5_6", resourceCulture);
            }
        }

        public static string UV_11_5_7 {
            get {
                return ResourceManager.GetString("UV_11_5_7", resourceCulture);
            }
        }

        public static string UV_11_5_8 {
            get {
                return ResourceManager.GetString("UV_11_5_8", resourceCulture);
            }
        }

        public static string UV_11_5_9 {
            get {
                return ResourceManager.GetString("UV_11_5_9", resourceCulture);
            }
        }

        public static string UV_12_5_01 {
            get {
                return ResourceManager.GetString("UV_12_5_01", resourceCulture);
            }
        }

        public static string UV_12_5_02 {
            get {
                return ResourceManager.GetString("UV_12_5_02", resourceCulture);
            }
        }

        public static string UV_12_5_03 {
            get {
                return ResourceManager.GetString("UV_12_5_03", resourceCulture);
            }
        }

        public static string UV_12_5_04 {
            get {
                return ResourceManager.GetString("UV_12_5_04", resourceCulture);
            }
        }

        public static string UV_13_0_01 {
            get {
                return ResourceManager.GetString("UV_13_0_01", resourceCulture);
            }
        }

        public static string UV_14_0_01 {
            get {
                return ResourceManager.GetString("UV_14_0_01", resourceCulture);
            }
        }

        public static string UV_14_0_02 {
            get {
                return ResourceManager.GetString("UV_14_0_02", resourceCulture);
            }
        }

        public static string UV_14_0_03 {
            get {
                return ResourceManager.GetString("UV_14_0_03", resourceCulture);
            }
        }

        public static string UV_14_0_04 {
            get {
                return ResourceManager.GetString("UV_14_0_04", resourceCulture);
            }
        }

        public static string UV_14_0_05 {
            get {
                return ResourceManager.GetString("UV_14_0_05", resourceCulture);
            }
        }

        public static string UV_14_0_06 {
            get {
                return ResourceManager.GetString("UV_14_0_06", resourceCulture);
            }
        }

        public static string UV_14_0_07 {
            get {
                return ResourceManager.GetString("UV_14_0_07", resourceCulture);
            }
        }

        public static string UV_14_0_08 {
            get {
                return ResourceManager.GetString("UV_14_0_08", resourceCulture);
            }
        }

        public static string UV_14_0_09 {
            get {
                return ResourceManager.GetString("UV_14_0_09", resourceCulture);
            }
        }

        public static string UV_14_0_10 {
            get {
                return ResourceManager.GetString("UV_14_0_10", resourceCulture);
            }
        }

        public static string UV_14_0_11 {
            get {
                return ResourceManager.GetString("UV_14_0_11", resourceCulture);
            }
        }

        public static string UV_14_0_12 {
            get {
                return ResourceManager.GetString("UV_14_0_12", resourceCulture);
            }
        }

        public static string UV_14_0_13 {
            get {
                return ResourceManager.GetString("UV_14_0_13", resourceCulture);
            }
        }

        public static string UV_14_0_14 {
            get {
                return ResourceManager.GetString("UV_14_0_14", resourceCulture);
            }
        }

        public static string UV_14_0_16 {
            get {
                return ResourceManager.GetString("UV_14_0_16", resourceCulture);
            }
        }

        public static string UV_14_0_17 {
            get {
                return ResourceManager.GetString("UV_14_0_17", resourceCulture);
            }
        }

        public static string UV_14_0_18 {
            get {
                return ResourceManager.GetString("UV_14_0_18", resourceCulture);
            }
        }

        public static string UV_14_0_19 {
            get {
                return ResourceManager.GetString("UV_14_0_19", resourceCulture);
            }
        }

        public static string UV_14_0_20 {
            get {
                return ResourceManager.GetString("UV_14_0_20", resourceCulture);
            }
        }

        public static string UV_14_0_22 {
            get {
                return ResourceManager.GetString("UV_14_0_22", resourceCulture);
            }
        }

        public static string UV_14_0_24 {
            get {
                return ResourceManager.GetString("UV_14_0_24", resourceCulture);
            }
        }

        public static string UV_14_0_25 {
            get {
                return ResourceManager.GetString("UV_14_0_25", resourceCulture);
            }
        }

        public static string UV_14_0_26 {
            get {
                return ResourceManager.GetString("UV_14_0_26", resourceCulture);
            }
        }

        public static string UV_14_0_27 {
            get {
                return ResourceManager.GetString("UV_14_0_27", resourceCulture);
            }
        }

        public static string UV_14_0_28 {
            get {
                return ResourceManager.GetString("UV_14_0_28", resourceCulture);
            }
        }

        public static string UV_14_0_29 {
            get {
                return ResourceManager.GetString("UV_14_0_29", resourceCulture);
            }
        }

        public static string UV_14_0_30 {
            get {
                return ResourceManager.GetString("UV_14_0_30", resourceCulture);
            }
        }

        public static string UV_14_0_31 {
            get {
                return ResourceManager.GetString("UV_14_0_31", resourceCulture);
            }
        }

        public static string UV_14_0_32 {
            get {
                return ResourceManager.GetString("UV_14_0_32", resourceCulture);
            }
        }

        public static string UV_14_0_33 {
            get {
                return ResourceManager.GetString("UV_14_0_33", resourceCulture);
            }
        }

        public static string UV_14_0_34 {
            get {
                return ResourceManager.GetString("UV_14_0_34", resourceCulture);
            }
        }

        public static string UV_14_0_35 {
            get {
                return ResourceManager.GetString("UV_14_0_35", resourceCulture);
            }
        }

        public static string UV_14_0_36 {
            get {
                return ResourceManager.GetString("UV_14_0_36", resourceCulture);
            }
        }

        public static string UV_14_0_37 {
            get {
                return ResourceManager.GetString("UV_14_0_37", resourceCulture);
            }
        }

        public static string UV_3_0_10 {
            get {
                return ResourceManager.GetString("UV_3_0_10", resourceCulture);
            }
        }

        public static string UV_3_0_11 {
            get {
                return ResourceManager.GetString("UV_3_0_11", resourceCulture);
            }
        }

        public static string UV_3_0_12 {
            get {
                return ResourceManager.GetString("UV_3_0_12", resourceCulture);
            }
        }

        public static string UV_3_0_13 {
            get {
                return ResourceManager.GetString("UV_3_0_13", resourceCulture);
            }
        }

        public static string UV_3_0_14 {
            get {
                return ResourceManager.GetString("UV_3_0_14", resourceCulture);
            }
        }

        public static string UV_3_0_15 {
            get {
                return ResourceManager.GetString("UV_3_0_15", resourceCulture);
            }
        }

        public static string UV_3_0_16 {
            get {
                return ResourceManager.GetString("UV_3_0_16", resourceCulture);
            }
        }

        public static string UV_3_0_17 {
            get {
                return ResourceManager.GetString("UV_3_0_17", resourceCulture);
            }
        }

        public static string UV_3_0_18 {
            get {
                return ResourceManager.GetString("UV_3_0_18", resourceCulture);
            }
        }

        public static string UV_3_0_19 {
            get {
                return ResourceManager.GetString("UV_3_0_19", resourceCulture);
            }
        }

        public static string UV_3_0_2 {
            get {
                return ResourceManager.GetString("UV_3_0_2", resourceCulture);
            }
        }

        public static string UV_3_0_20 {
            get {
                return ResourceManager.GetString("UV_3_0_20", resourceCulture);
            }
        }

        public static string UV_3_0_21 {
            get {
                return ResourceManager.GetString("UV_3_0_21", resourceCulture);
            }
        }

        public static string UV_3_0_22 {
            get {
                return ResourceManager.GetString("UV_3_0_22", resourceCulture);
            }
        }

        public static string UV_3_0_3 {
            get {
                return ResourceManager.GetString("UV_3_0_3", resourceCulture);
            }
        }

        public static string UV_3_0_4 {
            get {
                return ResourceManager.GetString("UV_3_0_4", resourceCulture);
            }
        }

        public static string UV_3_0_5 {
            get {
                return ResourceManager.GetString("UV_3_0_5", resourceCulture);
            }
        }

        public static string UV_3_0_6 {
            get {
                return ResourceManager.GetString("UV_3_0_6", resourceCulture);
            }
        }

        public static string UV_3_0_7 {
            get {
                return ResourceManager.GetString("UV_3_0_7", resourceCulture);
            }
        }

        public static string UV_3_0_8 {
            get {
                return ResourceManager.GetString("UV_3_0_8", resourceCulture);
            }
        }

        public static string UV_3_0_9 {
            get {
                return ResourceManager.GetString("UV_3_0_9", resourceCulture);
            }
        }

        public static string WINDOWS_SERVICES {
            get {
                return ResourceManager.GetString("WINDOWS_SERVICES", resourceCulture);
            }
        }
    }
}
