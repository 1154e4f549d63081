// Stand-in for the Android side of the Messier16 controls (not served). The checkbox hands on to
// Xamarin.Forms' CheckBox, so no renderer has to be made known: both calls have nothing to do.
namespace Messier16.Forms.Android.Controls
{
    public static class CheckboxRenderer
    {
        public static void Init()
        {
        }
    }

    public static class Messier16Controls
    {
        public static void InitAll()
        {
        }
    }
}
