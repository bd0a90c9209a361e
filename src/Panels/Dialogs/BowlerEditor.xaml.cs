/*
 * Edits one bowler in a dialog, working on a copy so the caller's object is left alone until Save
 * sends the copy to DataService; Cancel simply closes the dialog and drops the copy. Squads and
 * objectives are loaded once at construction, and the pick lists show only those not already on
 * the bowler. Each assignment is kept twice on the copy: as an id list (Squads, Objectives) and as
 * a list of display rows (SquadVMs, ObjectiveVMs). Every add and remove handler changes both
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Simpler.Tenpin.Controls;


namespace Simpler.Tenpin.Sprint.Panels.Dialogs
{
    public partial class BowlerEditor : PresentableDialog
    {

        private ViewModels.BowlerViewModel bowler;
        private List<ViewModels.SquadViewModel> squads;
        private List<ViewModels.ObjectivesViewModel> objectives;

        public BowlerEditor(ViewModels.BowlerViewModel item)
        {
            // Every binding and handler edits this clone, which is why cancelling needs no undo.
            bowler = Cloner<ViewModels.BowlerViewModel>.Clone(item);
            squads = DataService.GetSquads().OrderBy(x => x.Start).ToList();
            objectives = DataService.GetObjectives().OrderBy(x => x.Title).ToList();
            
            // DataContext is set before InitializeComponent so that bindings created during
            // InitializeComponent already see the bowler.
            this.DataContext = bowler;
            InitializeComponent();
            UpdateLists();

            this.Loaded += new RoutedEventHandler(BowlerEditor_Loaded);

        }

        void BowlerEditor_Loaded(object sender, RoutedEventArgs e)
        {
            firstnameField.Focus();
            firstnameField.SelectAll();
        }
        
        private void UpdateLists()
        {          
            // Filters against the ids present when this runs; for example, with objectives A, B
            // and C and the bowler holding B, the list shows A and C.
            objectiveList.ItemsSource = objectives
                .Where(x => !bowler.Objectives.Contains(x.Id))
                .OrderBy(x => x.Title)
                .ToList();
            squadList.ItemsSource = squads.Where(x => !bowler.Squads.Contains(x.Id)).OrderBy(x => x.Start).ToList();
        }

       

        
        private void DataPanelButtons_SaveButtonClick(object sender, RoutedEventArgs e)
        {
            DataService.SaveBowler(bowler);
            App.MainDockWindow.UpdateStatus("Bowler saved: " + bowler.Firstname + " " + bowler.Surname);
            this.CompleteDialog();
            
        }

        private void DataPanelButtons_CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.CompleteDialog();
        }

        private void addSquad_click(object sender, RoutedEventArgs e)
        {
            if (squadList.SelectedItem == null)
            {
                MessageBox.Show("Please select a squad to add first");
                return;
            }
            var squad = squadList.SelectedItem as Simpler.Tenpin.Sprint.ViewModels.SquadViewModel;

            // Zero or less free space counts as full; the user may still overload the squad after
            // confirming.
            if (squad.FreeSpace <= 0)
            {
                // Squad is full
                if (MessageBox.Show("That squad is full, are you sure you wish to put this bowler into it?",
                    "Overloading squad", MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;

            }
            // Squads holds the ids and SquadVMs the rows shown; both must be updated together. A
            // squad the bowler already has is not added again.
            if (bowler.Squads.Contains(squad.Id))
                return;
            bowler.Squads.Add(squad.Id);

            // Single throws unless exactly one squad has this id; the selected item comes from the
            // squads list, so one match is expected.
            var sq = squads.Single(x => x.Id == squad.Id);
            bowler.SquadVMs.Add(new ViewModels.BowlerSquadViewModel
            {
                SquadId = squad.Id,
                SquadName = sq.Title
            });
        }

        private void delete_click(object sender, RoutedEventArgs e)
        {
            var s = ((Image)sender).DataContext as Simpler.Tenpin.Sprint.ViewModels.BowlerSquadViewModel;
            if (MessageBox.Show("Remove the squad completely?", "Squad cancellation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Removing the id and the display row together keeps the two lists in step.
                bowler.Squads.Remove(s.SquadId);
                bowler.SquadVMs.Remove(s);
            }
        }

        private void deleteObjective_click(object sender, MouseButtonEventArgs e)
        {
            var s = ((Image)sender).DataContext as Simpler.Tenpin.Sprint.ViewModels.ObjectivesViewModel;
            if (MessageBox.Show("Remove the objective completely?", "Objective cancellation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                bowler.Objectives.Remove(s.Id);
                bowler.ObjectiveVMs.Remove(s);
            }
        }

        private void addObjective_click(object sender, RoutedEventArgs e)
        {
            if (objectiveList.SelectedItem == null)
            {
                MessageBox.Show("Please select an Objective to add first");
                return;
            }
            var objective = objectiveList.SelectedItem as Simpler.Tenpin.Sprint.ViewModels.ObjectivesViewModel;
            // Only the id and title are copied into the new display row.
            bowler.Objectives.Add(objective.Id);
            bowler.ObjectiveVMs.Add(new ViewModels.ObjectivesViewModel
            {
                Id = objective.Id,
                Title = objective.Title
            });

        }

        /// <summary>
        /// Selecting all on focus lets typing replace the whole value.
        /// </summary>
        private void textField_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }
    }
}
