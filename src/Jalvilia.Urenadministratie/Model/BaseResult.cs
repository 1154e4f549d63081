using System;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Model
{
	/// <summary>
	/// The basis for the return value from a web service call
	/// </summary>
	public class BaseResult
	{
		public bool Failed { get; set; }

		public bool LoginFailed { get; set; }

		public String Message { get; set; }
	}
}
