/*
 * Lists projects from a ProjectsViewModel and reports the fetch failures it raises. The
 * constructor subscribes to its NotifyView event and makes it the binding context, and a tapped
 * project is passed back to it through NotifyViewModels.
 */
using System;
using Jalvilia.Urenadministratie.ViewModels;
using Xamarin.Forms;
using Messier16.Forms.Controls;
using Jalvilia.Urenadministratie.ViewModels.Response;

namespace Jalvilia.Urenadministratie.Views {
  /// <summary>
  /// ProjectSelectionPage.
  /// </summary>
  public partial class ProjectSelectionPage : ContentPage {
    /// <summary>
    /// Gets the current context.
    /// </summary>
    /// <value>The current context.</value>
    public ProjectsViewModel Context {
      get { return BindingContext as ProjectsViewModel; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectSelectionPage"/> class.
    /// </summary>
    /// <param name="viewModel">ProjectView Model.</param>
    public ProjectSelectionPage(ProjectsViewModel viewModel) {
      this.InitializeComponent();

      viewModel.NotifyView += this.FinalizeInitPage;

      this.BindingContext = viewModel;
    }

    public async void FinalizeInitPage(object sender, EventArgs ea) {
      // A null argument means there is nothing to report; any other argument is read as a message
      // with a login-failure flag.
      if (ea != null) {
        DisplayMessageEventArgs eventArgs = ea as DisplayMessageEventArgs;

        string message = eventArgs.DisplayMessage;

        await DisplayAlert("Projecten ophalen mislukt", message, "OK");

        // Because of the await, logout starts only after the alert is dismissed.
        if (eventArgs.LoginFailed) {
          (Application.Current as HoursRegistrationApp).OnLogoutCommandClicked();
        }
      }
    }

    private void OnProjectSelected(object sender, SelectedItemChangedEventArgs sicea) {
      // Selection changes also fire with a null item when cleared, and those are ignored.
      if (sicea.SelectedItem != null) {
        var selected = ((ListView)sender).SelectedItem as ViewModels.Data.ProjectsViewModelItem;
        this.Context.NotifyViewModels(selected);
      }
    }
  }
}
