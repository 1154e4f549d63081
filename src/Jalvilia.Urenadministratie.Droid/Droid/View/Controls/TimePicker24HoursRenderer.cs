/*
 * Renders every Xamarin.Forms TimePicker as a read-only EditText showing hh:mm, and opens a
 * 24-hour Android time dialog when tapped. As the dialog's time-set listener, OnTimeSet stores the
 * chosen time on the Forms element and in the text. Time changes made on the Forms side go through
 * the same method, so the text follows them.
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

using TimePicker = Xamarin.Forms.TimePicker;

[assembly: ExportRenderer(typeof(TimePicker), typeof(Jalvilia.Urenadministratie.Droid.View.Controls.TimePicker24HoursRenderer))]

namespace Jalvilia.Urenadministratie.Droid.View.Controls
{
    public class TimePicker24HoursRenderer : ViewRenderer<TimePicker, EditText>, TimePickerDialog.IOnTimeSetListener
    {
        private TimePickerDialog OwnDialog;

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> ecea)
        {
            base.OnElementChanged(ecea);

            SetNativeControl(new EditText(Forms.Context));

            // Without an element the text falls back to midnight, 00:00. TimeSpan formatting needs
            // the colon escaped, unlike DateTime's HH:mm.
            Control.Text = ecea.NewElement == null ? new DateTime().ToString("HH:mm") : ecea.NewElement.Time.ToString(@"hh\:mm");
            Control.KeyListener = null;
            // Blocking the keyboard and touch focus leaves the click handler as the only way to
            // edit the value.
            Control.FocusableInTouchMode = false;
            Control.Click += Control_Click;
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs pcea)
        {
            base.OnElementPropertyChanged(sender, pcea);

            if (sender != null && pcea.PropertyName == TimePicker.TimeProperty.PropertyName)
            {
                var ownTimePicker = sender as TimePicker;
                OnTimeSet(null, ownTimePicker.Time.Hours, ownTimePicker.Time.Minutes);
            }
        }

        void Control_Click(object sender, EventArgs ea)
        {
            ShowTimePicker();
        }

        private void ShowTimePicker()
        {
            // The hh:mm text is parsed as a time on today's date in the current culture, and only
            // its hour and minute are used.
            DateTime pickerDate = String.IsNullOrEmpty(Control.Text) ? DateTime.Now : Convert.ToDateTime(Control.Text);

            if (OwnDialog == null)
            {
                // The final true makes the dialog use the 24-hour clock. The dialog is created
                // once and later only updated.
                OwnDialog = new TimePickerDialog(Forms.Context, this, pickerDate.Hour, pickerDate.Minute, true);
                OwnDialog.SetTitle("Kies tijdstip");
                OwnDialog.SetButton((int)DialogButtonType.Positive, "OK", OwnDialog);
            }
            else
            {
                OwnDialog.UpdateTime(pickerDate.Hour, pickerDate.Minute);
            }

            OwnDialog.Show();
        }

        public void OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute)
        {
            // Seconds are always set to zero.
            TimeSpan pickerTime = new TimeSpan(hourOfDay, minute, 0);
            Element.SetValue(TimePicker.TimeProperty, pickerTime);
            Control.Text = pickerTime.ToString(@"hh\:mm");
        }
    }
}
