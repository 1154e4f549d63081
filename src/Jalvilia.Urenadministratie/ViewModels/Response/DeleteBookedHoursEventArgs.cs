/*
 * Carries a booking's ID into deletion and the resulting message back to the view.
 */
using System;

namespace Jalvilia.Urenadministratie.ViewModels.Response
{
	public class DeleteBookedHoursEventArgs : EventArgs
	{
        public string BookedHoursID { get; set; }
        public string DeleteMessage { get; set; }
    }
}
