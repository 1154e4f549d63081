/*
 * Shared base for project and task list entries, holding their selectable work codes and picking a
 * default among them.
 */
using System.Collections.ObjectModel;

using Jalvilia.Urenadministratie.Model;


namespace Jalvilia.Urenadministratie.ViewModels.Data
{
    public class BaseViewModelItem
    {
        public BaseViewModelItem()
        {
            WorkCodes = new ObservableCollection<WorkCodeItem>();
        }


        public ObservableCollection<WorkCodeItem> WorkCodes { get; set; }


        /// <summary>
        /// Returns null for an empty list; the first item is the fallback until a later item
        /// flagged IsDefaultWorkCode is met, so [A, B(default), C(default)] yields B and [A, B]
        /// yields A.
        /// </summary>
        public WorkCodeItem GetDefaultWorkCode()
        {
            WorkCodeItem result = null;

            foreach (WorkCodeItem workCodeItem in WorkCodes)
            {
                if (result == null)
                    result = workCodeItem;
                else if (workCodeItem.IsDefaultWorkCode)
                {
                    result = workCodeItem;

                    break;
                }
            }

            return result;
        }
    }
}
