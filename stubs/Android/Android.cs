// Stand-in for the Android API (the host; Android doesn't run here): only the members that the
// Droid head calls. Dialogs that are shown wait in Phone for whoever drives the app to answer them.
using System;
using Android.Content;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }

    public static class ResourceIdManager
    {
        // The generated Resource class asks for its ids here; the stand-in keeps the aapt values.
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Util
{
    public interface IAttributeSet { }
}

namespace Android.Text
{
    public interface IKeyListener { }
}

namespace Android.Content
{
    public class Context { }

    public enum DialogButtonType { Neutral = -3, Negative = -2, Positive = -1 }

    public interface IDialogInterface
    {
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}

namespace Android.Views
{
    public class View
    {
        public View(Context context) { }

        public event EventHandler Click;

        public bool FocusableInTouchMode { get; set; } = true;

        // A tap on the view.
        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
    }
}

namespace Android.Widget
{
    public class EditText : Views.View
    {
        public EditText(Context context) : base(context) { }

        public string Text { get; set; } = "";

        public Text.IKeyListener KeyListener { get; set; }
    }

    public class ListView : Views.View
    {
        public ListView(Context context) : base(context) { }
    }

    public class DatePicker : Views.View
    {
        public interface IOnDateChangedListener
        {
            void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }

        IOnDateChangedListener listener;

        public DatePicker(Context context) : base(context) { }

        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }

        public void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener)
        {
            Year = year; Month = monthOfYear; DayOfMonth = dayOfMonth;
            listener = onDateChangedListener;
        }

        // The person turns the wheels to this date (month 0 to 11).
        public void UpdateDate(int year, int monthOfYear, int dayOfMonth)
        {
            Year = year; Month = monthOfYear; DayOfMonth = dayOfMonth;
            listener?.OnDateChanged(this, year, monthOfYear, dayOfMonth);
        }
    }

    public class TimePicker : Views.View
    {
        public TimePicker(Context context) : base(context) { }

        public int Hour { get; set; }
        public int Minute { get; set; }
        public bool Is24HourView { get; set; }
    }
}

namespace Android.App
{
    using Android.OS;
    using Android.Widget;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Context
    {
        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
    }

    public class Dialog : IDialogInterface
    {
        public Dialog(Context context) { }

        public string Title { get; private set; }

        public void SetTitle(string title) { Title = title; }

        public void Show() => Phone.ShowDialog(this);

        /// <summary>
        /// Dismiss does nothing in this stub, unlike Android, where it takes the dialog off the
        /// screen and calls its dismiss listener.
        /// </summary>
        public void Dismiss() { }
    }

    public class AlertDialog : Dialog
    {
        readonly System.Collections.Generic.Dictionary<int, IDialogInterfaceOnClickListener> buttons =
            new System.Collections.Generic.Dictionary<int, IDialogInterfaceOnClickListener>();

        public AlertDialog(Context context) : base(context) { }

        /// <summary>
        /// The text argument is ignored in this stub, unlike Android, which shows it as the
        /// button's label.
        /// </summary>
        public void SetButton(int whichButton, string text, IDialogInterfaceOnClickListener listener)
        {
            buttons[whichButton] = listener;
        }

        // The person taps one of the dialog's buttons; the dialog closes.
        public void Tap(DialogButtonType button)
        {
            if (buttons.TryGetValue((int)button, out var listener))
                listener?.OnClick(this, (int)button);
            Dismiss();
        }
    }

    public class DatePickerDialog : AlertDialog, IDialogInterfaceOnClickListener, DatePicker.IOnDateChangedListener
    {
        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        readonly IOnDateSetListener callBack;

        /// <summary>
        /// No buttons are set here in this stub, unlike Android, whose constructor sets OK and
        /// Cancel with the dialog as their listener, so Tap reaches OnClick only for a button added
        /// with SetButton.
        /// </summary>
        public DatePickerDialog(Context context, IOnDateSetListener callBack, int year, int monthOfYear, int dayOfMonth)
            : base(context)
        {
            this.callBack = callBack;
            DatePicker = new DatePicker(context);
            DatePicker.Init(year, monthOfYear, dayOfMonth, this);
        }

        public DatePicker DatePicker { get; }

        public void UpdateDate(DateTime date) { DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day); }

        // The widget already holds the date; derived dialogs react to it here.
        public virtual void OnDateChanged(DatePicker view, int year, int month, int day) { }

        public void OnClick(IDialogInterface dialog, int which)
        {
            if (which == (int)DialogButtonType.Positive)
                callBack?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog, IDialogInterfaceOnClickListener
    {
        public interface IOnTimeSetListener
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }

        readonly IOnTimeSetListener callBack;

        /// <summary>
        /// As with the date dialog, no buttons are set here, unlike Android, which sets OK and
        /// Cancel, so Tap reaches OnClick only for a button added with SetButton.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener callBack, int hourOfDay, int minute, bool is24HourView)
            : base(context)
        {
            this.callBack = callBack;
            TimePicker = new TimePicker(context) { Hour = hourOfDay, Minute = minute, Is24HourView = is24HourView };
        }

        public TimePicker TimePicker { get; }

        public void UpdateTime(int hourOfDay, int minuteOfHour)
        {
            TimePicker.Hour = hourOfDay;
            TimePicker.Minute = minuteOfHour;
        }

        public void OnClick(IDialogInterface dialog, int which)
        {
            if (which == (int)DialogButtonType.Positive)
                callBack?.OnTimeSet(TimePicker, TimePicker.Hour, TimePicker.Minute);
        }
    }
}
