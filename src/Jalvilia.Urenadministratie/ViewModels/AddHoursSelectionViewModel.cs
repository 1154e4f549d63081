/*
 * Keeps seven selection-type items and colours them to show which kind of task or project the user
 * last picked while adding hours. Initialize builds the lookup dictionary and the bound
 * ObservableCollection once, filling both with the same item objects, so colour changes made
 * through the dictionary appear in the collection. The task and project selection handlers
 * highlight the matching type, then pass on to the base class. FinalizeAddHours and any later
 * Initialize set every item except the project heading back to gray. Initialize must run before
 * the other methods, since they read the dictionary and the collection it creates.
 */
using Jalvilia.Urenadministratie.Manager;
using Jalvilia.Urenadministratie.ViewModels.DataView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Jalvilia.Urenadministratie.ViewModels
{
    public class AddHoursSelectionViewModel : AddHoursViewModel
    {
        /// <summary>
        /// These strings serve both as dictionary keys and as shown labels; a project's
        /// ProjectSelectionType is matched against them by exact string equality.
        /// </summary>
        public const string TypeTask = "Taak";
        public const string TypeProject = "Projecttype";
        public const string TypeProjectOwn = "Eigen";
        public const string TypeProjectCustomer = "Klant";
        public const string TypeProjectIntern = "Intern";
        public const string TypeProjectAdmin = "Beheer";
        public const string TypeProjectDirectCustomer = "Direct op klant";

        /// <summary>
        /// Holds the same item instances as AllSelectionTypes, so a colour set here changes the
        /// bound item too.
        /// </summary>
        private Dictionary<string, SelectionTypeViewModelItem> ownSelectionTypes;
        public ObservableCollection<SelectionTypeViewModelItem> AllSelectionTypes { get; private set; }

        public AddHoursSelectionViewModel(HoursRegistrationManager manager, Dictionary<string, TasksViewModel> tasksViewModels, Dictionary<string, ProjectsViewModel> projectsViewModels) : base(manager, tasksViewModels, projectsViewModels) { }

        public override void Initialize()
        {
            base.Initialize();

            // The null checks let Initialize run again without replacing the items or the
            // collection the view is bound to.
            if (ownSelectionTypes == null)
            {
                ownSelectionTypes = new Dictionary<string, SelectionTypeViewModelItem>()
            {
                {TypeTask, new SelectionTypeViewModelItem()
                {
                    SelectionType = TypeTask,
                    SelectionTypeColor = Color.Gray
                }},
                {TypeProject, new SelectionTypeViewModelItem()
                {
                    SelectionType = TypeProject,
                    SelectionTypeColor = Color.Default
                }},
                {TypeProjectOwn, new SelectionTypeViewModelItem()
                {
                    SelectionType = TypeProjectOwn,
                    SelectionTypeColor = Color.Gray
                }},
                {TypeProjectCustomer, new SelectionTypeViewModelItem()
                {
                    SelectionType = TypeProjectCustomer,
                    SelectionTypeColor = Color.Gray
                }},
                {TypeProjectIntern, new SelectionTypeViewModelItem()
                {
                    SelectionType = TypeProjectIntern,
                    SelectionTypeColor = Color.Gray
                }},
                {TypeProjectAdmin, new SelectionTypeViewModelItem()
                {
                    SelectionType = TypeProjectAdmin,
                    SelectionTypeColor = Color.Gray
                }},
                {TypeProjectDirectCustomer, new SelectionTypeViewModelItem()
                {
                    SelectionType = TypeProjectDirectCustomer,
                    SelectionTypeColor = Color.Gray
                }}
            };
            }

            if (AllSelectionTypes == null)
            {
                // The order here is the display order, with the project heading between the task
                // entry and the project subtypes.
                AllSelectionTypes = new ObservableCollection<SelectionTypeViewModelItem>
            {
                ownSelectionTypes[TypeTask],
                ownSelectionTypes[TypeProject],
                ownSelectionTypes[TypeProjectOwn],
                ownSelectionTypes[TypeProjectCustomer],
                ownSelectionTypes[TypeProjectIntern],
                ownSelectionTypes[TypeProjectAdmin],
                ownSelectionTypes[TypeProjectDirectCustomer]
            };
            }
            else
            {
                // A repeated Initialize clears any highlight left over from the previous entry;
                // the project heading's colour is left as it is.
                foreach (var selectionType in AllSelectionTypes)
                {
                    if (selectionType.SelectionType != TypeProject)
                        selectionType.SelectionTypeColor = Color.Gray;
                }
            }
        }

        protected override void FinalizeAddHours()
        {
            base.FinalizeAddHours();

            // Clears the highlight after hours are added; AllSelectionTypes must already have been
            // created by Initialize.
            foreach (var selectionType in AllSelectionTypes)
            {
                if (selectionType.SelectionType != TypeProject)
                    selectionType.SelectionTypeColor = Color.Gray;
            }
        }

        public override void FinalizeTaskSelected(object sender, EventArgs ea)
        {
            HighlightTypeSelection(TypeTask);

            base.FinalizeTaskSelected(sender, ea);
        }

        public override void FinalizeProjectSelected(object sender, EventArgs ea)
        {
            // The sender is expected to be a ProjectsViewModel; any other sender gives null here
            // and the next line throws.
            ProjectsViewModel projectsViewModel = sender as ProjectsViewModel;
            HighlightTypeSelection(projectsViewModel.ProjectSelectionType);

            base.FinalizeProjectSelected(sender, ea);
        }

        private void HighlightTypeSelection(string selectedType)
        {
            // Example: for "Klant", the Klant item turns red (CF0D2C), and Taak, Eigen, Intern,
            // Beheer and Direct op klant turn gray, while Projecttype is left unchanged. A value
            // that matches no key turns all non-heading items gray.
            foreach (var item in ownSelectionTypes)
            {
                if (item.Key == selectedType)
                    item.Value.SelectionTypeColor = Color.FromHex("CF0D2C");
                else if (item.Key != TypeProject)
                    item.Value.SelectionTypeColor = Color.Gray;
            }
        }
    }
}
