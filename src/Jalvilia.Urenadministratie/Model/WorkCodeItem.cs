using System;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Model
{
	/// <summary>
	/// Container for a workcode item
	/// </summary>
	public class WorkCodeItem
	{
		public String WorkCodeGuid { get; set; }

		public String WorkCodeName { get; set; }

		public bool CanBookTravelDistance { get; set; }

		public bool IsDefaultWorkCode { get; set; }
	}
}
