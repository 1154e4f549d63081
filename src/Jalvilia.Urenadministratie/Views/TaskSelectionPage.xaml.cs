/*
 * Lists tasks from a TasksViewModel and shows an alert when it reports that fetching them failed.
 * The page subscribes to NotifyView, binds to the view model and hands each tapped task back to
 * it.
 */
using Jalvilia.Urenadministratie.ViewModels;
using Xamarin.Forms;
using Messier16.Forms.Controls;
using System;
using Jalvilia.Urenadministratie.ViewModels.Response;

namespace Jalvilia.Urenadministratie.Views {
  /// <summary>
  /// TaskSelectionPage.
  /// </summary>
  public partial class TaskSelectionPage : ContentPage {
    /// <summary>
    /// Gets the current context.
    /// </summary>
    /// <value>The current context.</value>
    public TasksViewModel Context {
      get { return BindingContext as TasksViewModel; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TaskSelectionPage"/> class.
    /// </summary>
    /// <param name="viewModel">Taskview Model.</param>
    public TaskSelectionPage(TasksViewModel viewModel) {
      this.InitializeComponent();

      viewModel.NotifyView += this.FinalizeInitPage;

      this.BindingContext = viewModel;
    }

    public async void FinalizeInitPage(object sender, EventArgs ea) {
      // Only a non-null argument counts as a failure report carrying the message to show.
      if (ea != null) {
        DisplayMessageEventArgs eventArgs = ea as DisplayMessageEventArgs;

        string message = eventArgs.DisplayMessage;

        await DisplayAlert("Taken ophalen mislukt", message, "OK");

        // A login failure also logs the user out, but only once the alert has been closed.
        if (eventArgs.LoginFailed) {
          (Application.Current as HoursRegistrationApp).OnLogoutCommandClicked();
        }
      }
    }

    private void OnTaskSelected(object sender, SelectedItemChangedEventArgs sicea) {
      // A null selected item, raised when the selection is cleared, is skipped.
      if (sicea.SelectedItem != null) {
        var selected = ((ListView)sender).SelectedItem as ViewModels.Data.TasksViewModelItem;
        this.Context.NotifyViewModels(selected);
      }
    }
  }
}
