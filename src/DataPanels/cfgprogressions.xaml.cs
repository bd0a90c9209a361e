/*
 * Edits progression rules (pathways) in a grid and runs a single rule on demand, copying ranked
 * bowlers from a source objective's standings or from a source squad into a destination squad. The
 * grid is bound to the list field, which is replaced with a fresh
 * DataService.GetProgressionRules() after load, cancel, save and delete. Rows that are added or
 * edited reach the database only through Save. Running a rule writes one BowlerSquadViewModel per
 * selected bowler through DataService.SaveBowlerInSquad, with the wait cursor shown while it
 * works.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using C1.WPF.DataGrid;
using Simpler.Tenpin.Sprint.ViewModels;

namespace Simpler.Tenpin.Sprint.DataPanels
{
    public partial class CfgProgressions
    {
        public ObservableCollection<SquadViewModel> Squads;
        public ObservableCollection<ObjectivesViewModel> Objectives;
        private ObservableCollection<ProgressionViewModel> list = new ObservableCollection<ProgressionViewModel>();

        public CfgProgressions()
        {
            InitializeComponent();
            // The anonymous object exposes Squads and Objectives to the XAML bindings; the public
            // fields with the same names are filled separately on Loaded.
            DataContext = new {Squads = DataService.GetSquads(), Objectives = DataService.GetObjectives()};
            Loaded += CfgProgressions_Loaded;
        }

        void CfgProgressions_Loaded(object sender, RoutedEventArgs e)
        {
            dataGrid.ItemsSource = list = DataService.GetProgressionRules();
            Squads = DataService.GetSquads();
            Objectives = DataService.GetObjectives();
        }

        void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Replacing list also drops any rows that were added or edited but not yet saved.
            dataGrid.ItemsSource = list = DataService.GetProgressionRules();
        }

        void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            DataService.SaveProgressions(list.ToList());
            dataGrid.ItemsSource = list = DataService.GetProgressionRules();
            App.MainDockWindow.UpdateStatus("Progressions Saved");
        }

        void addButton_Click(object sender, RoutedEventArgs e)
        {
            // The new rule appears in the grid because list is its ObservableCollection source,
            // but it is stored only when Save is clicked.
            list.Add(new ProgressionViewModel());
        }

        private void RunNow_Click(object sender, RoutedEventArgs e)
        {
            var progression = (sender as Button).DataContext as ProgressionViewModel;
            if (progression == null || MessageBox.Show("Run this Pathway on the results right now?", "Run now?", MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;
            Mouse.OverrideCursor = Cursors.Wait;

            if (progression.SourceObjective!=null)
            {
                // objective for source
                var bowlers = DataService.GetObjectiveStandings(progression.SourceObjective.Value).Bowlers;
                var obj = DataService.GetObjective(progression.SourceObjective.Value);
                // Gender Both takes every bowler. After ordering by rank, SkipNumber and Number
                // select the slice, and a null Number takes 0, so such a rule moves nobody from an
                // objective.
                var bowlersInScope = bowlers.Where(x => x.Gender == progression.Gender || progression.Gender == Integration.Gender.Both);
                var squad = DataService.GetBowlersInSquad(progression.DestinationSquad);
                var femaleCount = squad.Count(x => x.Gender == Integration.Gender.Female);
                var maleCount = squad.Count(x => x.Gender == Integration.Gender.Male);
                // need to know ranked bowlers and average results
                bowlersInScope.OrderBy(x => x.Rank).Skip(progression.SkipNumber ?? 0).Take(progression.Number ?? 0).ToList().ForEach(x=>
                    {
                        // DrawNumber, ComscoreId and Rank are each offset past the bowlers of the
                        // rule's gender already in the destination squad. With rank 1 and a squad
                        // holding 3 men and 2 women, a Male rule gives 4 and a Both rule gives 6.
                        // Carry fields are filled only when IsPinfallCarried is set; the game
                        // count covers games with any scratch score plus games already carried.
                        var newbowler = new BowlerSquadViewModel
                        {
                            BowlerId = x.BowlerId, Average = x.Average,
                            CarryGames =
                                (progression.IsPinfallCarried
                                     ? (x.Games.Count(y => y.Scratch != null) + (x.CarryGames ?? 0))
                                     : 0),
                            CarryHandicap = (progression.IsPinfallCarried ? (x.Total) : 0),
                            CarryScratch = (progression.IsPinfallCarried ? x.Scratch : 0),
                            DrawNumber =
                                (x.Rank +
                                 ((progression.Gender == Integration.Gender.Both)
                                      ? maleCount + femaleCount
                                      : (progression.Gender == Integration.Gender.Male) ? maleCount : femaleCount)),
                            ComscoreId =
                                (x.Rank +
                                 ((progression.Gender == Integration.Gender.Both)
                                      ? maleCount + femaleCount
                                      : (progression.Gender == Integration.Gender.Male) ? maleCount : femaleCount)),
                            Rank =
                                (x.Rank +
                                 ((progression.Gender == Integration.Gender.Both)
                                      ? maleCount + femaleCount
                                      : (progression.Gender == Integration.Gender.Male) ? maleCount : femaleCount)),
                            Gender = x.Gender,
                            SquadId = progression.DestinationSquad,
                            BonusPerGame = x.BonusPer
                        };
                        DataService.SaveBowlerInSquad(newbowler, false);
                    });
                MessageBox.Show("Bowlers moved from " + obj.Title + " to next squad. Please check the Squad screen to confirm seeding/draws and final bowlers");
                App.MainDockWindow.UpdateStatus("Progression from " + obj.Title + " completed");
            }
            else 
            {
                // Squad for Source
                // need to know ranked bowlers and inherit carry
                var bowlersInThisSquad = DataService.GetBowlersInSquad(progression.SourceSquad.Value);
                // Games for every bowler in the source squad are fetched once and matched to each
                // bowler below.
                var allgames = DataService.GetBowlerGamesInSquad(progression.SourceSquad.Value);

                // The rule's gender, skip and count apply in rank order, as for an objective; a
                // rule with no count moves every bowler in scope.
                bowlersInThisSquad.Where(x => x.Gender == progression.Gender || progression.Gender == Integration.Gender.Both).OrderBy(x => x.Rank)
                    .Skip(progression.SkipNumber ?? 0).Take(progression.Number ?? bowlersInThisSquad.Count).ToList().ForEach(x =>
                    {
                        // Single expects exactly one games record for each bowler in the source
                        // squad and throws if there is none or more than one.
                        var gamesForBowler = allgames.Single(y => y.BowlerId == x.BowlerId).Games;
                        // Unlike the objective path, ranks pass through unchanged and only games
                        // with a scratch score above zero are counted. Carried scratch adds the
                        // existing carry to the sum of the new scratch scores, so 400 carried plus
                        // games of 200 and 180 gives 780.
                        var newbowler = new BowlerSquadViewModel
                        {
                            BowlerId = x.BowlerId,
                            Average = x.Average,
                            CarryGames = (gamesForBowler.Count(y => y.Scratch > 0) + (x.CarryGames ?? 0)),
                            CarryScratch = ((x.CarryScratch ?? 0) + gamesForBowler.Sum(y => y.Scratch) ?? 0),
                            DrawNumber = x.Rank,
                            ComscoreId = x.Rank,
                            Rank = x.Rank,
                            Gender = x.Gender,
                            SquadId = progression.DestinationSquad
                        };
                        DataService.SaveBowlerInSquad(newbowler, false);
                    });
                MessageBox.Show("Bowlers moved between squads. Please check the Squad screen to confirm seeding/draws and final bowlers");
            }
            Mouse.OverrideCursor = null;
        }

        void Delete_Click(object sender, RoutedEventArgs e)
        {
            var progression = (sender as Button).DataContext as ProgressionViewModel;
            if (progression == null || MessageBox.Show("Remove this Pathway from the database?", "Remove Pathway?", MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;
            Mouse.OverrideCursor = Cursors.Wait;
            // The deletion takes effect in the database at once and does not wait for Save.
            DataService.DeleteProgression(progression);
            dataGrid.ItemsSource = list = DataService.GetProgressionRules();
            App.MainDockWindow.UpdateStatus("Progression Removed");
            Mouse.OverrideCursor = null;
        }
    }
}
