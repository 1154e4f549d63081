/*
 * Replaces the renderer for every Xamarin.Forms ListView in the app through the assembly
 * attribute. The replacement passes an element change to the base renderer only when the old and
 * new elements differ, so base setup is skipped when both are the same element.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using ListView = Xamarin.Forms.ListView;

[assembly: ExportRenderer(typeof(ListView), typeof(Jalvilia.Urenadministratie.Droid.View.Controls.FixedListViewRenderer))]

namespace Jalvilia.Urenadministratie.Droid.View.Controls
{
    public class FixedListViewRenderer : ListViewRenderer
    {
        public FixedListViewRenderer()
        {
        }

        public FixedListViewRenderer(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> ecea)
        {
            // only perform binding once
            if (ecea.OldElement != ecea.NewElement)
            {
                base.OnElementChanged(ecea);
            }
        }
    }
}
