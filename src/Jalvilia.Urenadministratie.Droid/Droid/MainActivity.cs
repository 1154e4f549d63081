/*
 * Starts the app from the launcher activity. It initialises Xamarin.Forms first, then the checkbox
 * renderer and the Messier16 controls, and finally loads the shared HoursRegistrationApp.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Jalvilia.Urenadministratie;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Messier16.Forms.Android.Controls;

namespace Jalvilia.Urenadministratie.Droid
{
	/// <summary>
	/// The screen is locked to portrait. Because the activity handles orientation and screen-size
	/// changes itself, Android does not recreate it for them.
	/// </summary>
	[Activity (Label = "JalviLia Urenboeking",
               Icon = "@drawable/icon",
               Theme="@android:style/Theme.Holo.Light",
               MainLauncher = true,
               ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation
                   | Android.Content.PM.ConfigChanges.ScreenSize,
               ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class MainActivity : FormsApplicationActivity
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			Forms.Init (this, bundle);
            CheckboxRenderer.Init();
            Messier16Controls.InitAll();
            LoadApplication (new HoursRegistrationApp());
		}
	}
}
