/*
 * Turns a selection type string into a display label and keeps a label color, notifying bindings
 * through PropertyChanged. Setting SelectionType derives the label; only label and color changes
 * raise notifications.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace Jalvilia.Urenadministratie.ViewModels.DataView
{
	public class SelectionTypeViewModelItem : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		string ownSelectionType;
		public string SelectionType
		{
            get { return ownSelectionType; }
			set
			{
				if (ownSelectionType != value)
				{
                    ownSelectionType = value;
					// Unknown values are shown as given, with the marker.
					string caption = value;
					switch (value)
					{
						case "Klant":
							caption = "Alle klantprojecten";
							break;
						case "Eigen":
							caption = "Eigen projecten";
							break;
						default:
							break;
					}
					// For example "Klant" becomes "► Alle klantprojecten", while "Projecttype"
					// gets no marker and shows as "Projecttype".
					SelectionTypeLabel = (value == "Projecttype" ? "" : "► ") + caption;
				}
			}
		}

		string ownSelectionTypeLabel;
		public string SelectionTypeLabel
		{
            get { return ownSelectionTypeLabel; }
			set
			{
				if (ownSelectionTypeLabel != value)
				{
                   ownSelectionTypeLabel = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("SelectionTypeLabel"));
					}
				}
			}
		}

		/// <summary>
		/// Stays black until a binding or caller sets another color.
		/// </summary>
		Color typeColor = Color.Black;
		public Color SelectionTypeColor
		{
            get { return typeColor; }
			set
			{
				if (typeColor != value)
				{
                    typeColor = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("SelectionTypeColor"));
					}
				}
			}
		}
	}
}
