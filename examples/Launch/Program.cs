// The start: does Android's part on the host stand-in (stubs/Android), launches MainActivity and
// prints the page that shows, with its named elements and their text.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Jalvilia.Urenadministratie.Droid;
using Xamarin.Forms;

Phone.Launch(typeof(MainActivity).Assembly);
Phone.Run(() =>
{
    Page page = Phone.ShownPage;
    Console.WriteLine($"{page.GetType().Name}: {page.Title}");
    foreach (FieldInfo field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                                   .Where(f => typeof(Element).IsAssignableFrom(f.FieldType)))
    {
        object text = field.FieldType.GetProperty("Text")?.GetValue(field.GetValue(page));
        Console.WriteLine($"  {field.Name} ({field.FieldType.Name}){(text == null ? "" : $": {text}")}");
    }
});
