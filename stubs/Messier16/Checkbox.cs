// Stand-in for Messier16.Forms.Controls.Checkbox (the Messier16 controls are not served): it hands
// on to Xamarin.Forms' own CheckBox, whose CheckedChanged gives CheckedChangedEventArgs.
namespace Messier16.Forms.Controls
{
    public class Checkbox : Xamarin.Forms.CheckBox
    {
    }
}
