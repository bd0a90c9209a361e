namespace Simpler.Tenpin.Sprint.DataPanels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Simpler.Tenpin.Sprint.ViewModels;

    /// <summary>
    /// Interaction logic for SquadScoreInput.xaml. Enables the data entry for a squad during the event.
    /// </summary>
    public partial class SquadScoreInput : UserControl
    {
        /// <summary>
        /// Private member holding the squadId.
        /// </summary>
        private int squadId;

        /// <summary>
        /// Private member holding the bowlers collection.
        /// </summary>
        private ObservableCollection<BowlerSquadGamesViewModel> Bowlers = new ObservableCollection<BowlerSquadGamesViewModel>();

        /// <summary>
        /// Private member holding the dirty games collection.
        /// </summary>
        private List<GameViewModel> DirtyGames = new List<GameViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SquadScoreInput" /> class.
        /// </summary>
        /// <param name="squadId">Id of the squad.</param>
        public SquadScoreInput(int squadId)
        {
            this.squadId = squadId;
            this.InitializeComponent();

            this.Loaded += this.SquadScoreInput_Loaded;
            DataService.OnSquadMembersChanged += this.DataService_OnSquadMembersChanged;
            DataService.OnScoresAdded += this.DataService_OnScoresAdded;
        }

        /// <summary>
        /// Event handler invoked when a remote system has added a score for a bowler in the squad displayed.
        /// </summary>
        /// <param name="args">Details of the new scores.</param>
        private void DataService_OnScoresAdded(ScoresAddedEventArgs args)
        {
            // check is squad within the scope of the update
            if (!args.SquadIds.Contains(this.squadId))
            {
                // Updates that do not name this squad are ignored.
                return;
            }

            // update the view
            this.Dispatcher.Invoke(() =>
            {
                // Only reload while nothing is unsaved. A reload replaces the bound collection,
                // and DirtySubscription empties the dirty list, so pending edits would be lost.
                // With edits pending, the grid keeps the local values until they are saved or
                // cancelled.
                if (this.DirtyGames.Count == 0)
                {
                    // DirtySubscription must follow every reload so the new game objects are
                    // tracked and the dirty list starts empty.
                    this.detailGrid.ItemsSource = this.Bowlers = DataService.GetBowlerGamesInSquad(this.squadId);
                    this.DirtySubscription();
                }

                // This status is posted whether or not the grid was reloaded, so the user knows
                // newer scores exist even while editing.
                App.MainDockWindow.UpdateStatus("Scores automatically updated and affecting the visible screen");
            });
        }

        private void DataService_OnSquadMembersChanged(int squadId)
        {
            // Only a membership change in this squad reloads this panel. Invoke marshals to the UI
            // thread because the event may come from another thread.
            if (squadId != this.squadId)
            {
                return;
            }

            this.Dispatcher.Invoke(() =>
            {
                this.detailGrid.ItemsSource = this.Bowlers = DataService.GetBowlerGamesInSquad(this.squadId);
                this.DirtySubscription();
            });
        }

        /// <summary>
        /// Event handler called when the screen is activated within the docking window.
        /// </summary>
        /// <param name="sender">Object making the call.</param>
        /// <param name="e">Event arguments supplied.</param>
        private void SquadScoreInput_Loaded(object sender, RoutedEventArgs e)
        {
            // hide the irrelevant columns
            if (this.detailGrid.ItemsSource == null)
            {
                // Only the first load fetches data. Later Loaded events, such as when the tab is
                // re-activated in the docking window, keep the current collection and its edits.
                this.detailGrid.ItemsSource = this.Bowlers = DataService.GetBowlerGamesInSquad(this.squadId);
                this.DirtySubscription();
            }

            // Any failure while configuring columns is swallowed, and the grid keeps whatever
            // columns were already set.
            try
            {
                SquadViewModel squad = DataService.GetSquad(this.squadId);

                // match play
                this.detailGrid.Columns.Where(x => x.Name.StartsWith("Bonus") && !squad.IsMatchplay).ToList().ForEach(c => c.Visibility = Visibility.Collapsed);

                // stable ford
                this.detailGrid.Columns.Where(x => x.Name.StartsWith("Points") && !squad.IsPointBased).ToList().ForEach(c => c.Visibility = Visibility.Collapsed);

                // game count
                this.detailGrid.Columns.ToList().ForEach(c =>
                {
                    // A null Tag leaves i at 0, so the column is never hidden by game count. A
                    // non-numeric Tag skips the column. For example, with GameCount 3, a column
                    // tagged "4" is collapsed and one tagged "3" stays visible.
                    int i = 0;
                    if (c.Tag != null && !int.TryParse(c.Tag.ToString(), out i))
                    {
                        return;
                    }

                    if (i > squad.GameCount)
                    {
                        c.Visibility = Visibility.Collapsed;
                    }
                });

                // average
                if (this.Bowlers.Count(x => x.Average > 0) < 1)
                {
                    // Hidden when no bowler has a positive average.
                    this.detailGrid.Columns["Average"].Visibility = Visibility.Collapsed;
                }

                // carry in
                if (this.Bowlers.Count(x => x.CarryScratch > 0) < 1)
                {
                    this.detailGrid.Columns["CarryIn"].Visibility = Visibility.Collapsed;
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Event handler that calls the datasource save process.
        /// </summary>
        /// <param name="sender">Object making the call.</param>
        /// <param name="e">Event arguments supplied.</param>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            DataService.SaveScores(this.DirtyGames);
            // The count is read before Clear, so it reports the number of distinct games in the
            // batch, not the number of keystrokes.
            App.MainDockWindow.UpdateStatus(string.Format("Scores saved and synchronised, {0} game(s) in batch", this.DirtyGames.Count));
            this.DirtyGames.Clear();
            this.dirtyIndicator.Visibility = Visibility.Collapsed;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Event handler that cancels the changes made to the bound collection.
        /// </summary>
        /// <param name="sender">Object making the call.</param>
        /// <param name="e">Event arguments supplied.</param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Reloading from the data service discards local edits, and DirtySubscription resets
            // the dirty list and indicator.
            this.Bowlers = DataService.GetBowlerGamesInSquad(this.squadId);
            this.detailGrid.ItemsSource = this.Bowlers;
            this.DirtySubscription();
        }

        /// <summary>
        /// Event handler that updates the dirty indicator to demonstrate a change has been made.
        /// </summary>
        private void DirtySubscription()
        {
            this.dirtyIndicator.Visibility = Visibility.Collapsed;
            // A fresh list is used so the previous collection's games are no longer counted.
            this.DirtyGames = new List<GameViewModel>();

            foreach (BowlerSquadGamesViewModel bowler in this.Bowlers)
            {
                foreach (GameViewModel game in bowler.Games)
                {
                    game.PropertyChanged += this.g_PropertyChanged;
                }
            }

            this.dirtyIndicator.Visibility = Visibility.Collapsed;
        }

        private void g_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // check whether the game is already represented in the dirty list
            if (this.DirtyGames.Contains(sender as GameViewModel))
            {
                return;
            }

            this.DirtyGames.Add(sender as GameViewModel);
            this.dirtyIndicator.Visibility = System.Windows.Visibility.Visible;
        }

        private void TextBox_Blur(object sender, RoutedEventArgs e)
        {
        }
    }
}
