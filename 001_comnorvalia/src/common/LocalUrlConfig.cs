/*
 * Exposes strings from the assembly's embedded LocalUrlConfig resources as static properties. Each
 * property is a lookup through one lazily created ResourceManager. Every getter passes the
 * optional Culture, so setting it once changes the culture for all later reads; while it is null,
 * ResourceManager falls back to the current UI culture.
 */
namespace com.norvalia.common {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class LocalUrlConfig {
        
        /// <summary>
        /// Created on first access to ResourceManager and reused afterwards. The base name given
        /// there must match the embedded resource, otherwise lookups throw
        /// MissingManifestResourceException.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Shared by all getters rather than kept per thread, so a Culture change affects every
        /// caller.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalUrlConfig() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is built only while this field is null; once assigned, it is never
                // replaced.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SybeRo.com.norvalia.common.LocalUrlConfig", typeof(LocalUrlConfig).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Affects only lookups made afterwards; values that were already read are not
            // refreshed.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Each property looks up the key equal to its own name. GetString returns null when the
        /// key is absent from every culture searched, so callers must handle null.
        /// </summary>
        public static string AuctionWaterfall {
            get {
                return ResourceManager.GetString("AuctionWaterfall", resourceCulture);
            }
        }
        
        public static string BaseUrl {
            get {
                return ResourceManager.GetString("BaseUrl", resourceCulture);
            }
        }
        
        public static string ClearIECookie {
            get {
                return ResourceManager.GetString("ClearIECookie", resourceCulture);
            }
        }
        
        public static string CountLoginBaseUrl {
            get {
                return ResourceManager.GetString("CountLoginBaseUrl", resourceCulture);
            }
        }
        
        public static string ItemIdSplitStr_Pc_Norvalia {
            get {
                return ResourceManager.GetString("ItemIdSplitStr_Pc_Norvalia", resourceCulture);
            }
        }
        
        public static string ItemIdSplitStr_Pc_Britetor {
            get {
                return ResourceManager.GetString("ItemIdSplitStr_Pc_Britetor", resourceCulture);
            }
        }
        
        public static string ItemIdSplitStr_Wap_Norvalia {
            get {
                return ResourceManager.GetString("ItemIdSplitStr_Wap_Norvalia", resourceCulture);
            }
        }
        
        public static string ItemIdSplitStr_Wap_Britetor {
            get {
                return ResourceManager.GetString("ItemIdSplitStr_Wap_Britetor", resourceCulture);
            }
        }
        
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        public static string NoPicPath {
            get {
                return ResourceManager.GetString("NoPicPath", resourceCulture);
            }
        }
        
        public static string ShopBasePic {
            get {
                return ResourceManager.GetString("ShopBasePic", resourceCulture);
            }
        }
        
        public static string TaoXiangKa {
            get {
                return ResourceManager.GetString("TaoXiangKa", resourceCulture);
            }
        }
        
        public static string TaoXiangKaReceive {
            get {
                return ResourceManager.GetString("TaoXiangKaReceive", resourceCulture);
            }
        }
    }
}
