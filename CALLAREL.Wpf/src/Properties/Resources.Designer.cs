namespace CALLAREL.Wpf.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("CALLAREL.Wpf.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>Culture whose users get MUTEX_ALREADY_RUNNING_MESSAGE; the others the localized text.</summary>
        internal static string MUTEX_CULTURE => ResourceManager.GetString("MUTEX_CULTURE", resourceCulture);
        
        internal static string MUTEX_ALREADY_RUNNING_MESSAGE => ResourceManager.GetString("MUTEX_ALREADY_RUNNING_MESSAGE", resourceCulture);
        
        internal static string MUTEX_INSTRUCTION_SETTINGS_FILES => ResourceManager.GetString("MUTEX_INSTRUCTION_SETTINGS_FILES", resourceCulture);
        
        /// <summary>The splash image, a resource of this assembly.</summary>
        internal static string SPLASH_SCREEN => ResourceManager.GetString("SPLASH_SCREEN", resourceCulture);
        
        /// <summary>The shell window that hosts the views.</summary>
        internal static string STARTUP_WINDOW_URL => ResourceManager.GetString("STARTUP_WINDOW_URL", resourceCulture);
        
        /// <summary>App.xaml with the application resources.</summary>
        internal static string STARTUP_URL => ResourceManager.GetString("STARTUP_URL", resourceCulture);
    }
}
