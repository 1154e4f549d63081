/*
 * Renders every Xamarin.Forms DatePicker as a read-only EditText that shows the date as dd-MM-yyyy
 * in Dutch culture. Tapping it opens an Android date dialog whose title shows the weekday and the
 * full date. The renderer is the dialog's date-set listener, and OnDateSet writes the chosen date
 * to the Forms element and to the text. Date changes made on the Forms side go through the same
 * method, so the text follows both directions.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using DatePicker = Xamarin.Forms.DatePicker;

[assembly: ExportRenderer(typeof(DatePicker), typeof(Jalvilia.Urenadministratie.Droid.View.Controls.OwnDatePickerRenderer))]

namespace Jalvilia.Urenadministratie.Droid.View.Controls
{
    public class OwnDatePickerRenderer : DatePickerRenderer, DatePickerDialog.IOnDateSetListener
    {
        private DatePickerDialog OwnDialog;
        /// <summary>
        /// Holds the last text written by OnDateSet. When it is set, OnElementChanged shows it
        /// instead of the element's date.
        /// </summary>
        private string dateSetByUser;

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> ecea)
        {
            base.OnElementChanged(ecea);
            // On detach there is no new element, so no native control is created.
            if (ecea.NewElement == null)
            {
                return;
            }

            SetNativeControl(new EditText(Forms.Context));

            Control.Text = String.IsNullOrEmpty(dateSetByUser) ? ecea.NewElement.Date.ToString("dd-MM-yyyy", new System.Globalization.CultureInfo("nl-NL")) : dateSetByUser;
            // With no key listener and no touch focus the keyboard never opens, so the click
            // handler is the only way to change the value.
            Control.KeyListener = null;
            Control.FocusableInTouchMode = false;
            Control.Click += Control_Click;
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs pcea)
        {
            base.OnElementPropertyChanged(sender, pcea);

            if (sender != null && pcea.PropertyName == DatePicker.DateProperty.PropertyName)
            {
                var ownDatePicker = sender as DatePicker;
                // OnDateSet expects Android's zero-based month, so Month is lowered by one here.
                // For example, March (3) is passed as 2 and becomes 3 again inside OnDateSet.
                OnDateSet(null, ownDatePicker.Date.Year, ownDatePicker.Date.Month - 1, ownDatePicker.Date.Day);
            }
        }

        void Control_Click(object sender, EventArgs ea)
        {
            ShowDatePicker();
        }

        private void ShowDatePicker()
        {
            // The text is parsed with the same nl-NL culture it was written in, so dd-MM-yyyy is
            // read back day first.
            DateTime pickerDate = String.IsNullOrEmpty(Control.Text) ?
                DateTime.Now : Convert.ToDateTime(Control.Text, new System.Globalization.CultureInfo("nl-NL"));

            // The dialog is built once and then reused; later taps only move it to the date in the
            // current text.
            if (OwnDialog == null)
            {
                OwnDialog = new OwnDatePickerDialog(Forms.Context, this, pickerDate.Year, pickerDate.Month - 1, pickerDate.Day);
                OwnDialog.SetTitle(pickerDate.ToString("ddd dd MMMM yyyy", new System.Globalization.CultureInfo("nl-NL")));
                // The dialog acts as the click listener for its own OK button.
                OwnDialog.SetButton((int)DialogButtonType.Positive, "OK", OwnDialog);
            }
            else
            {
                OwnDialog.UpdateDate(pickerDate);
            }

            OwnDialog.Show();
        }

        public void OnDateSet(Android.Widget.DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Month goes from 0 to 11 in the native Android control
            DateTime pickerDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
            Element.SetValue(DatePicker.DateProperty, pickerDate);
            Control.Text = pickerDate.ToString("dd-MM-yyyy", new System.Globalization.CultureInfo("nl-NL"));
            dateSetByUser = Control.Text;
        }
    }

    public class OwnDatePickerDialog : DatePickerDialog
    {

        public OwnDatePickerDialog(Context context, IOnDateSetListener callback, int year, int month, int day) : base(context, callback, year, month, day) { }
        /// <summary>
        /// Uses the same Dutch ddd dd MMMM yyyy format as the title set when the dialog is created.
        /// </summary>
        public override void OnDateChanged(Android.Widget.DatePicker view, int year, int month, int day)
        {
            base.OnDateChanged(view, year, month, day);
            
            // Month goes from 0 to 11 in the native Android control
            string pickerDate = new DateTime(year, month + 1, day).ToString("ddd dd MMMM yyyy", new System.Globalization.CultureInfo("nl-NL"));
            SetTitle(pickerDate);

            // We are setting the title here, because we get the set date only after pressing ok or cancel
        }
    }
}
