#pragma warning disable 1591

namespace Jalvilia.Urenadministratie.Droid
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Resource {
        
        public partial class Styleable {
            
            private Styleable() {
            }
        }
        
        public partial class Xml {
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
            
            // aapt resource value: 0x7f110000
            public const int image_share_filepaths = 2131820544;
        }
    }
}
#pragma warning restore 1591
