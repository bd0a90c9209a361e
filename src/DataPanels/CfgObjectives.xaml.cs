/*
 * Lets the user edit the full set of objectives in a grid. Rows come from DataService, and new
 * blank rows are added locally. Save writes the whole collection back, and delete removes one
 * objective through DataService straight away. After loading, cancelling, saving or deleting, both
 * the field and the grid source are replaced with a fresh fetch, so any unsaved rows or edits are
 * dropped at those points.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using Simpler.Tenpin.Controls;


namespace Simpler.Tenpin.Sprint.DataPanels
{
    public partial class CfgObjectives : UserControl
    {
        /// <summary>
        /// Once it is assigned as dataGrid's ItemsSource, rows added to it appear in the grid
        /// without rebinding, because the collection is observable.
        /// </summary>
        ObservableCollection<ViewModels.ObjectivesViewModel> list = new ObservableCollection<ViewModels.ObjectivesViewModel>();
        
        public CfgObjectives()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(CfgObjectives_Loaded);
            this.addButton.Click +=new RoutedEventHandler(addButton_Click);
        }

        private void addButton_Click(object sender, RoutedEventArgs e)
        {
            // Only a blank view model is created here; nothing is stored until Save.
            list.Add(new ViewModels.ObjectivesViewModel());
        }

        private void CfgObjectives_Loaded(object sender, RoutedEventArgs e)
        {
            dataGrid.ItemsSource = list = DataService.GetObjectives();
        }


        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            dataGrid.ItemsSource = list = DataService.GetObjectives();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            DataService.SaveObjectives(list.ToList());
            App.MainDockWindow.UpdateStatus("Objectives Saved");
            
            dataGrid.ItemsSource = list = DataService.GetObjectives();
        }


        private void delete_click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ViewModels.ObjectivesViewModel obj = (ViewModels.ObjectivesViewModel)((Image)sender).DataContext;
            if (MessageBox.Show("Do you wish to delete this Objective from the system completely? This will also remove any progression rules or squad links that use this objective", "Confirm Delete", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                DataService.DeleteObjective(obj.Id);
                dataGrid.ItemsSource = list = DataService.GetObjectives();
                App.MainDockWindow.UpdateStatus("Objective removed");
            }
        }
    }
}
