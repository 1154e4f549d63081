/*
 * Holds the work codes of a chosen project or task for a picker and passes the picked code on. The
 * setter raises PropertyChanged only when a different collection instance is assigned.
 * NotifyViewModels raises NotifyAddHoursViewModel with the WorkCodeItem itself as sender and null
 * args, so listeners read the selection from the sender. Nothing is raised for a null selection or
 * when nobody listens.
 */
using Jalvilia.Urenadministratie.Model;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
namespace Jalvilia.Urenadministratie.ViewModels
{
	public class WorkCodeViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<WorkCodeItem> ownProjectWorkCodes;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler NotifyAddHoursViewModel;

        public WorkCodeViewModel(ObservableCollection<WorkCodeItem> workCodes)
        {
            ProjectWorkCodes = workCodes;
        }

        public ObservableCollection<WorkCodeItem> ProjectWorkCodes
		{
			get
			{
                return ownProjectWorkCodes;
			}
			set
			{
                if (ownProjectWorkCodes != value)
                {
                    ownProjectWorkCodes = value;

                    if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("ProjectWorkCodes"));
					}
				}
			}
        }

        public void NotifyViewModels(WorkCodeItem selectedItem)
        {
            // Geselecteerde werkcode doorgeven
            if (selectedItem != null && NotifyAddHoursViewModel != null)
            {
                NotifyAddHoursViewModel(selectedItem, null);
            }
        }
    }
}
