using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Simpler.Tenpin.Sprint.ViewModels;
using System.Data;
using Simpler.Tenpin.Integration;

namespace Simpler.Tenpin.Sprint.DataPanels
{
    /// <summary>
    /// The user interface for viewing results by event within tournament.
    /// Interaction logic for ViewResults.xaml
    /// </summary>
    public partial class ViewResults : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewResults" /> class.
        /// </summary>
        public ViewResults()
        {
            this.InitializeComponent();
            this.Loaded += this.ViewResults_Loaded;
            this.Unloaded += this.ViewResults_Unloaded;

            // cursors
            Mouse.OverrideCursor = Cursors.Wait;
            // The wait cursor set here is cleared in ViewResults_Loaded.
            App.MainDockWindow.UpdateStatus("Loading results window...");
        }

        private void ViewResults_Loaded(object sender, RoutedEventArgs e)
        {
            // The window follows the data only while it is shown; Unloaded lets it go.
            DataService.OnObjectiveMembersChanged += this.DataService_OnObjectiveMembersChanged;
            DataService.OnObjectiveScoresChanged += this.DataService_OnObjectiveScoresChanged;
            DataService.OnObjectiveDetailsUpdated += this.DataService_OnObjectiveDetailsUpdated;

            if (this.objList.Items.Count > 0)
            {
                // Setting the index raises ComboBox_SelectionChanged, which shows the first
                // objective's results.
                this.objList.SelectedIndex = 0;
            }

            Mouse.OverrideCursor = null;
            App.MainDockWindow.UpdateStatus("Results window loaded");
        }

        private void ViewResults_Unloaded(object sender, RoutedEventArgs e)
        {
            DataService.OnObjectiveMembersChanged -= this.DataService_OnObjectiveMembersChanged;
            DataService.OnObjectiveScoresChanged -= this.DataService_OnObjectiveScoresChanged;
            DataService.OnObjectiveDetailsUpdated -= this.DataService_OnObjectiveDetailsUpdated;
        }

        /// <summary>
        /// Event handler for remote postings of data.
        /// </summary>
        /// <param name="objectiveId">Id of Objective updated.</param>
        private void DataService_OnObjectiveScoresChanged(int objectiveId)
        {
            this.Dispatcher.Invoke(() =>
            {
                // The results are refreshed only when the changed objective is the one selected.
                // Invoke runs the refresh on the UI thread.
                if (this.objList.SelectedItem != null && objectiveId == ((ObjectivesViewModel)this.objList.SelectedItem).Id)
                {
                    this.DisplayResults(objectiveId);
                }
            });
        }

        /// <summary>
        /// Event handler invoked when the details of the objective are changed.
        /// </summary>
        /// <param name="objectiveId">Id of the objective changed.</param>
        private void DataService_OnObjectiveDetailsUpdated(int objectiveId)
        {
            // Refreshing the provider reloads the objective list. Selecting index 0 then raises
            // SelectionChanged, which redraws the results.
            var provider = this.FindResource("objectives") as System.Windows.Data.ObjectDataProvider;
            provider.Refresh();

            if (this.objList.Items.Count > 0)
            {
                this.objList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Event handler invoked when a new boweler is added to the results. Assumes the squads have been built when the first bowler
        /// is added.
        /// </summary>
        /// <param name="objectiveId">Id of the objective to update.</param>
        private void DataService_OnObjectiveMembersChanged(int objectiveId)
        {
            this.Dispatcher.Invoke(() =>
            {
                // The same rule applies for membership changes: only the selected objective is
                // redisplayed.
                if (this.objList.SelectedItem != null && objectiveId == ((ObjectivesViewModel)this.objList.SelectedItem).Id)
                {
                    this.DisplayResults(objectiveId);
                }
            });
        }

        /// <summary>
        /// Event handler that initiates a publishing event to the web server.
        /// </summary>
        /// <param name="sender">Object making the call.</param>
        /// <param name="e">Event arguments supplied.</param>
        private async void publish_click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is reset at the end of this method, but not if a step before the
            // posts throws.
            Mouse.OverrideCursor = Cursors.Wait;
            App.MainDockWindow.UpdateStatus("Web publish in progress...");
            SprintEventPublishModel request = new SprintEventPublishModel();
            request.Objectives = new List<ObjectiveResultsViewModel>();
            request.Slug = DataService.Settings.Slug;
            request.StartDate = DataService.Settings.StartDate;
            request.Title = DataService.Settings.Title;
            request.UniqueIdentifier = DataService.Settings.EventId;

            List<EliminationRound> eliminationrounds = new List<EliminationRound>();

            foreach (ObjectivesViewModel o in DataService.GetObjectives())
            {
                // Point-based objectives are left out of the published standings.
                if (o.IsPointBased)
                {
                    continue;
                }

                request.Objectives.Add(DataService.GetObjectiveStandings(o.Id));
            }

            // matchplay
            if (Integrator.Schedules != null)
            {
                foreach (KeyValuePair<String, List<Integrator.Scheduleitem>> kvp in Integrator.Schedules)
                {
                    ObservableCollection<BowlerSquadGamesViewModel> bowlers = DataService.GetBowlerGamesInCode(kvp.Key);
                    // Odd lanes hold the left bowler, and the opponent is on the next even lane in
                    // the same week. For example, lane 3 is paired with lane 4.
                    foreach (Integrator.Scheduleitem item in kvp.Value.Where(x => x.Lane % 2 > 0))
                    {
                        try
                        {
                            // Lanes without a bowler produce no match.
                            if (!item.BowlerId.HasValue)
                            {
                                continue;
                            }

                            // Single throws when there is no match or more than one match. It also
                            // throws when the partner lane has no bowler, because of .Value. The
                            // catch below then drops just that pairing, and publishing continues.
                            BowlerSquadGamesViewModel left = bowlers.Single(x => x.BowlerId == item.BowlerId.Value);
                            BowlerSquadGamesViewModel right = bowlers.Single(x => x.BowlerId == kvp.Value.Single(y => y.Lane == item.Lane + 1 && y.Week == item.Week).BowlerId.Value);

                            eliminationrounds.Add(new EliminationRound
                            {
                                Matchid = item.matchno,
                                Eventguid = DataService.Settings.EventId,
                                LeftBowler = left.Firstname + " " + left.Surname,
                                LeftBowlerMembership = left.Membership,
                                LeftGame1 = this.GetGameScore(left.Games, 1),
                                LeftGame2 = this.GetGameScore(left.Games, 2),
                                LeftGame3 = this.GetGameScore(left.Games, 3),
                                LeftPoints1 = this.GetGamePoints(left.Games, 1),
                                LeftPoints2 = this.GetGamePoints(left.Games, 2),
                                LeftPoints3 = this.GetGamePoints(left.Games, 3),
                                RightBowler = right.Firstname + " " + right.Surname,
                                RightBowlerMembership = right.Membership,
                                RightGame1 = this.GetGameScore(right.Games, 1),
                                RightGame2 = this.GetGameScore(right.Games, 2),
                                RightGame3 = this.GetGameScore(right.Games, 3),
                                RightPoints1 = this.GetGamePoints(right.Games, 1),
                                RightPoints2 = this.GetGamePoints(right.Games, 2),
                                RightPoints3 = this.GetGamePoints(right.Games, 3),
                            });
                        }
                        catch 
                        {
                        }
                    }
                }
            }

            // The posts are awaited, so the status reports what the server answered.
            try
            {
                await TenpinResultsWebAPI.PostAsync(request, "SprintData/PostSprintData");

                if (eliminationrounds.Count > 0)
                {
                    // Match rounds are posted only when at least one pairing was built.
                    await TenpinResultsWebAPI.PostAsync(eliminationrounds, "MutliData/PostMultiData");
                }

                App.MainDockWindow.UpdateStatus("Web publish completed!");
            }
            catch (Exception ex)
            {
                App.MainDockWindow.UpdateStatus("Web publish failed: " + ex.Message);
            }

            Mouse.OverrideCursor = null;
        }
        
        /// <summary>
        /// Locates a game from an enumerable and returns its score.
        /// </summary>
        /// <param name="games">Collection to interrogate.</param>
        /// <param name="number">Game order number.</param>
        /// <returns>Returns a score or nulladble integer.</returns>
        private int? GetGameScore(IEnumerable<GameViewModel> games, int number)
        {
            // SingleOrDefault throws if two games share a number. It returns null when the game
            // has not been recorded, which publishes an empty score.
            GameViewModel game = games.SingleOrDefault(x => x.GameNo == number);
            if (game != null)
            {
                return game.Scratch;
            }

            return null;
        }

        /// <summary>
        /// Locates a game from an enumerable and returns its points.
        /// </summary>
        /// <param name="games">Collection to interrogate.</param>
        /// <param name="number">Game order number.</param>
        /// <returns>Returns a score or nulladble integer.</returns>
        private double? GetGamePoints(IEnumerable<GameViewModel> games, int number)
        {
            // Same lookup as GetGameScore, but it returns points.
            GameViewModel game = games.SingleOrDefault(x => x.GameNo == number);
            if (game != null)
            {
                return game.Points;
            }

            return null;
        }

        /// <summary>
        /// Event handler that changes the displayed information according to selection events.
        /// </summary>
        /// <param name="sender">Object making the call.</param>
        /// <param name="e">Event arguments supplied.</param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events with no added item, such as when the selection is cleared, leave
            // the grids unchanged.
            if (e.AddedItems.Count == 1)
            {
                ObjectivesViewModel o = (ObjectivesViewModel)e.AddedItems[0];
                this.DisplayResults(o.Id);
            }
        }

        /// <summary>
        /// Displays the results with the control according to the selected objective.
        /// </summary>
        /// <param name="oId">Id of the objective to display.</param>
        private void DisplayResults(int oId)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            
            // check gender split
            var all = DataService.GetObjectiveStandings(oId);
            List<ObjectiveBowlerResultsViewModel> results = all.Bowlers;

            // For gendered objectives, two grids are shown, one per gender. Each is ordered by
            // rank, with ties broken by higher scratch first.
            if (((ObjectivesViewModel)this.objList.SelectedItem).IsGendered)
            {
                this.dataGrid.ItemsSource = results.Where(x => x.Gender == Gender.Male).OrderBy(x => x.Rank).ThenByDescending(x => x.Scratch);
                this.dataGrid2.ItemsSource = results.Where(x => x.Gender == Gender.Female).OrderBy(x => x.Rank).ThenByDescending(x => x.Scratch);
                this.dataGrid2.Visibility = Visibility.Visible;
                // A star height lets the second grid share space. Auto collapses the row when the
                // grid is hidden.
                this.grid2Row.Height = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                this.dataGrid.ItemsSource = results.OrderBy(x => x.Rank).ThenByDescending(x => x.Scratch);
                this.dataGrid2.Visibility = Visibility.Collapsed;
                this.grid2Row.Height = new GridLength(1, GridUnitType.Auto);
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Print button handler.
        /// </summary>
        /// <param name="sender">Object making the call.</param>
        /// <param name="e">System.Windows.RoutedEventArgs.</param>
        private void print_click(object sender, RoutedEventArgs e)
        {
            // A selected objective is required; with none there is nothing to print.
            var obj = (ObjectivesViewModel)this.objList.SelectedItem;
            if (obj == null)
            {
                return;
            }

            A4ReportPresenter p = new A4ReportPresenter();
            p.ObjectiveResult(obj.Id);
            // The report opens in a tab titled with the objective name.
            App.MainDockWindow.CloseAndSpawnTab(obj.Title, p);
        }

        /// <summary>
        /// Print button handler.
        /// </summary>
        /// <param name="sender">Object making the call.</param>
        /// <param name="e">System.Windows.RoutedEventArgs.</param>
        private void printLandscape_click(object sender, RoutedEventArgs e)
        {
            var obj = (ObjectivesViewModel)this.objList.SelectedItem;
            if (obj == null)
            {
                return;
            }

            A4ReportPresenter p = new A4ReportPresenter();
            // This is the same as print_click, but it uses the landscape report layout.
            p.ObjectiveResultLS(obj.Id);
            App.MainDockWindow.CloseAndSpawnTab(obj.Title, p);
        }
        
        /// <summary>
        /// POCO for syncing elimination rounds.
        /// </summary>
        public class EliminationRound
        {
            /// <summary>
            /// Gets or sets the sprintevent globally unique id for this event / tournament.
            /// </summary>
            public Guid Eventguid { get; set; }

            /// <summary>
            /// Gets or sets the Match id.
            /// </summary>
            public int Matchid { get; set; }

            /// <summary>
            /// Gets or sets the left hand bowler's name.
            /// </summary>
            public string LeftBowler { get; set; }

            /// <summary>
            /// Gets or sets the left hand bowler's membernumber.
            /// </summary>
            public string LeftBowlerMembership { get; set; }

            /// <summary>
            /// Gets or sets the right hand bowler's name.
            /// </summary>
            public string RightBowler { get; set; }

            /// <summary>
            /// Gets or sets the right hand bowler's membership number.
            /// </summary>
            public string RightBowlerMembership { get; set; }

            /// <summary>
            /// Gets or sets the left game 1 score.
            /// </summary>
            public int? LeftGame1 { get; set; }

            /// <summary>
            /// Gets or sets the left game 2 score.
            /// </summary>
            public int? LeftGame2 { get; set; }

            /// <summary>
            /// Gets or sets the left game 3 score.
            /// </summary>
            public int? LeftGame3 { get; set; }

            /// <summary>
            /// Gets or sets the right game 1 score.
            /// </summary>
            public int? RightGame1 { get; set; }

            /// <summary>
            /// Gets or sets the right game 2 score.
            /// </summary>
            public int? RightGame2 { get; set; }

            /// <summary>
            /// Gets or sets the right game 3 score.
            /// </summary>
            public int? RightGame3 { get; set; }

            /// <summary>
            /// Gets or sets the left game 1 points.
            /// </summary>
            public double? LeftPoints1 { get; set; }

            /// <summary>
            /// Gets or sets the left game 2 points.
            /// </summary>
            public double? LeftPoints2 { get; set; }

            /// <summary>
            /// Gets or sets the left game 3 points.
            /// </summary>
            public double? LeftPoints3 { get; set; }

            /// <summary>
            /// Gets or sets the right game 1 points.
            /// </summary>
            public double? RightPoints1 { get; set; }

            /// <summary>
            /// Gets or sets the right game 2 points.
            /// </summary>
            public double? RightPoints2 { get; set; }

            /// <summary>
            /// Gets or sets the right game 3 points.
            /// </summary>
            public double? RightPoints3 { get; set; }
        }
    }
}
