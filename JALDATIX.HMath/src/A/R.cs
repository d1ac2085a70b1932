using StringDecoding;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace A
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0"), DebuggerNonUserCode]
    internal class R
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal R() { }

        [EditorBrowsable( EditorBrowsableState.Advanced )]
        internal static ResourceManager Resources
        {
            get
            {
                if( object.ReferenceEquals( resourceMan, null ) )
                {
                    ResourceManager resourceManager = new ResourceManager( "A.A", typeof( R ).Assembly );
                    resourceMan = resourceManager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable( EditorBrowsableState.Advanced )]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string CountMismatchMessage()
        {
            return Resources.GetString( StringDecoder.GetSecondString(), resourceCulture );
        }

        internal static string LengthMismatchMessage()
        {
            return Resources.GetString( StringDecoder.GetThirdString(), resourceCulture );
        }
    }
}
