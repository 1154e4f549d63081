using Newtonsoft.Json;
using System;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
	/// <summary>
	/// Wrapper class for JSON HTTP requests. This class is needed due to the way the JSON reply is being serialized
	/// </summary>
	[Preserve (AllMembers = true)]
	public class JsonResultWrapper
	{
		[JsonProperty("timestamp")]
		public string TimeStamp { get; set; }

		[JsonProperty("totalNumberOfRecords")]
		public Int32 TotalNumberOfRecords { get; set; }
	}
}
