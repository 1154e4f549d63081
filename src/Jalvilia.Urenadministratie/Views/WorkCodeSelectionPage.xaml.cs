/*
 * Shows a page bound to a WorkCodeViewModel and, when an item is picked in a list, passes that
 * WorkCodeItem to the view model's NotifyViewModels.
 */
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalvilia.Urenadministratie.Views
{
    public partial class WorkCodeSelectionPage : ContentPage
    {
        /// <summary>
        /// Yields null if BindingContext holds anything other than a WorkCodeViewModel.
        /// </summary>
        WorkCodeViewModel Context => BindingContext as WorkCodeViewModel;
        public WorkCodeSelectionPage(WorkCodeViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        void OnWorkCodeSelected(object sender, SelectedItemChangedEventArgs sicea)
        {
            // Skips events where the selection is cleared to null.
            if (sicea.SelectedItem != null)
            {
                WorkCodeItem wci = (sender as ListView).SelectedItem as WorkCodeItem;
                Context.NotifyViewModels(wci);
            }

        }
    }
}
