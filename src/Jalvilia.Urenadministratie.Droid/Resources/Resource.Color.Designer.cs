#pragma warning disable 1591

namespace Jalvilia.Urenadministratie.Droid
{
	// Warning: This file was automatically generated.  Any changes you make may be lost.
	public partial class Resource
	{
		public partial class Color
		{
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color() {
			}
		}
	}
}
#pragma warning restore 1591
