/*
 * A WPF panel for managing squads: an upper grid lists squads sorted by start time, and a lower
 * grid lists the bowlers in whichever squad is selected. Squad edits stay in memory until saved
 * through DataService. Bowler seeding, removal and copying to other squads act on the selected
 * squad's bowlers. Other buttons build games and lane or match cards, or push squads to
 * computerscore and pull results back through Integrator. The isLoaded flag gates objective
 * syncing until the squads are loaded and while a save reloads them.
 */
using C1.WPF.DataGrid;
using Simpler.Tenpin.Controls;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Sprint.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Simpler.Tenpin.Sprint.DataPanels
{
  /// <summary>
  /// Interaction logic for CfgSquads.xaml
  /// </summary>
  public partial class CfgSquads : System.Windows.Controls.UserControl
  {

    /// <summary>
    /// Data loading waits for the Loaded event rather than running in the constructor.
    /// </summary>
    public CfgSquads()
    {
      InitializeComponent();
      Loaded += new RoutedEventHandler(CfgSquads_Loaded);
    }

    private void dataGrid_SelectionChanged(object sender, DataGridSelectionChangedEventArgs e)
    {
      Mouse.OverrideCursor = Cursors.Wait;
      // An empty AddedRanges means nothing is selected, so the detail grid and its title are
      // cleared.
      if ( e.AddedRanges.Count < 1 )
      {
        detailGrid.ItemsSource = null;
        bowlerTitle.Text = "Bowlers in Squad";
      }
      else
      {
        // Only the first row of the first added range is used, so a multi-row selection shows just
        // one squad's bowlers.
        var selectedSquad = (SquadViewModel)e.AddedRanges.First().Rows.First().DataItem;
        // bowlerlist is replaced here, so later ranking, seeding saves and removals all act on
        // this squad's bowlers.
        detailGrid.ItemsSource = bowlerlist = DataService.GetBowlersInSquad(selectedSquad.Id);
        bowlerTitle.Text = string.Format("{0}: {1} male, {2} female ({3} bowlers in squad)"
                                         , selectedSquad.Title
                                         , bowlerlist.Count(x => x.Gender == Gender.Male)
                                         , bowlerlist.Count(x => x.Gender == Gender.Female)
                                         , bowlerlist.Count);
      }
      Mouse.OverrideCursor = Cursors.Arrow;
    }

    void CfgSquads_Loaded(object sender, RoutedEventArgs e)
    {
      Mouse.OverrideCursor = Cursors.Wait;
      // Sorting by Start gives the grid chronological order; the same query is repeated by Cancel
      // and Save.
      dataGrid.ItemsSource = list = new ObservableCollection<SquadViewModel>(DataService.GetSquads().OrderBy(x => x.Start));
      // The selection handler is attached only after the squad list is in place.
      dataGrid.SelectionChanged += new EventHandler<DataGridSelectionChangedEventArgs>(dataGrid_SelectionChanged);
      isLoaded = true;
      Mouse.OverrideCursor = Cursors.Arrow;
			App.MainDockWindow.UpdateStatus("Squad screen loaded");
    }

    /// <summary>
    /// Backs the squad grid; Cancel, Save and delete replace it with a fresh instance, so hold no
    /// reference to an older instance.
    /// </summary>
    ObservableCollection<SquadViewModel> list = new ObservableCollection<SquadViewModel>();
    /// <summary>
    /// Backs the detail grid and holds the bowlers of the currently selected squad.
    /// </summary>
    ObservableCollection<BowlerSquadViewModel> bowlerlist = new ObservableCollection<BowlerSquadViewModel>();

    private void addButton_Click(object sender, RoutedEventArgs e)
    {
      // A new squad defaults to starting tomorrow and exists only in memory until Save is pressed.
      list.Add(new SquadViewModel() { Start = DateTime.Today.AddDays(1) });
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      Mouse.OverrideCursor = Cursors.Wait;
      // Cancel discards unsaved squad edits by reloading every squad from DataService.
      dataGrid.ItemsSource = list = new ObservableCollection<SquadViewModel>(DataService.GetSquads().OrderBy(x => x.Start));
      Mouse.OverrideCursor = Cursors.Arrow;
    }

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
      Mouse.OverrideCursor = Cursors.Wait;

      // Stop objective selection changes from being tracked while the squads are saved and reloaded
      isLoaded = false;
      // A copy of the list is passed, so the collection being saved is separate from the one
      // replaced on the next line.
      DataService.SaveSquads(list.ToList());
      dataGrid.ItemsSource = list = new ObservableCollection<SquadViewModel>(DataService.GetSquads().OrderBy(x => x.Start));
      isLoaded = true;

      Mouse.OverrideCursor = Cursors.Arrow;
			App.MainDockWindow.UpdateStatus("Squads Saved");
    }

    private void saveSeeds_click(object sender, RoutedEventArgs e)
    {
      Mouse.OverrideCursor = Cursors.Wait;
      // Writes the draw numbers set by rankSeeds_click; ranking alone does not persist anything.
      DataService.SaveBowlersInSquad(bowlerlist, true);
      Mouse.OverrideCursor = null;
			App.MainDockWindow.UpdateStatus("Seedings Saved");
    }

    private void rankSeeds_click(object sender, RoutedEventArgs e)
    {
      Mouse.OverrideCursor = Cursors.Wait;
      var i = 1; 
      var j = 1;
      // Bowlers are taken in Rank order, and men and women are numbered separately from 1. For
      // example, ranks 1 (male), 2 (female) and 3 (male) give draw numbers 1, 1 and 2.
      foreach (var squad in bowlerlist.OrderBy(x => x.Rank))
        squad.ComscoreId = squad.DrawNumber = (squad.Gender == Gender.Male ? i++ : j++);
      Mouse.OverrideCursor = null;
    }

    private void createGames_click(object sender, RoutedEventArgs e)
    {
      var selectedSquad = (SquadViewModel)dataGrid.SelectedItem;
      // With no squad selected nothing happens, and the cursor is never changed.
      if (selectedSquad == null) return;
      Mouse.OverrideCursor = Cursors.Wait;
      // Games follow the squad's lane draw; with no draw each bowler gets the squad's default games.
      DataService.CreateGames(selectedSquad.Id);
      Mouse.OverrideCursor = null;
			App.MainDockWindow.UpdateStatus("Games created for " + selectedSquad.Title);
    }

    private void laneCards_click(object sender, RoutedEventArgs e)
    {
      Mouse.OverrideCursor = Cursors.Wait;
      var selectedSquad = (SquadViewModel)dataGrid.SelectedItem;
      // On the early return the cursor is reset here, because the reset at the end of the method
      // would be skipped.
      if (selectedSquad == null) { Mouse.OverrideCursor = null; return; }
      var a5 = new A5ReportPresenter();
      a5.LaneCards(selectedSquad.Id);
      App.MainDockWindow.SpawnTab("Lane Cards", a5);
      Mouse.OverrideCursor = null;
    }

    private void matchplayCards_click(object sender, RoutedEventArgs e)
    {
      Mouse.OverrideCursor = Cursors.Wait;
      var selectedSquad = (SquadViewModel)dataGrid.SelectedItem;
      if (selectedSquad == null) { Mouse.OverrideCursor = null; return; }
      var a5 = new A5ReportPresenter();
      a5.MatchCards(selectedSquad.Id);
      // The squad id goes into the tab title, so cards for different squads open in tabs with
      // distinct names.
      App.MainDockWindow.SpawnTab("Matchplay Cards " + selectedSquad.Id, a5);
      Mouse.OverrideCursor = null;
    }

    private void integrate_click(object sender, RoutedEventArgs e)
    {
      var squad = (SquadViewModel)((Image)sender).DataContext;
      // A squad without a computerscore code is refused before anything is sent.
      if (string.IsNullOrEmpty(squad.ComscoreCode))
      {
				App.MainDockWindow.UpdateStatus("Attempt to push squad to computerscore without a code failed.");
        MessageBox.Show("You may not push into computerscore without a valid league code");
        return;
      }

			App.MainDockWindow.UpdateStatus("Computerscore push underway, please wait...");
      Mouse.OverrideCursor = Cursors.Wait;
      // The order is create the squad, then watch its code, then scrape it.
      Integrator.CreateSquad(squad.Id);
      Integrator.CreateWatcher(squad.ComscoreCode);
      Integrator.Scrape();
      ((Image)sender).Opacity = 1;
      Mouse.OverrideCursor = null;
			App.MainDockWindow.UpdateStatus(squad.Title + " successfully pushed to computerscore");
    }

    private void push_click(object sender, RoutedEventArgs e)
    {
      var squad = (SquadViewModel)((Button)sender).DataContext;

      // When pushing the $M4 squad, also link the $M5 and $M6 squads to it
      if (squad.ComscoreCode == "$M4")
       list.Where(x => x.ComscoreCode == "$M5" || x.ComscoreCode == "$M6")
        .ToList().ForEach(x => { Integrator.CreateSquad(squad.Id, x.ComscoreCode); }); 

      // The selected squad itself is pushed after any linked squads.
      Integrator.CreateSquad(squad.Id);
			App.MainDockWindow.UpdateStatus("Pushed " + squad.Title);
    }

    private void scrape_click(object sender, RoutedEventArgs e)
    {
      var squad = (SquadViewModel)((Button)sender).DataContext;
      // IsPointBased is passed along with the code so the scrape can treat point-based squads
      // differently.
      Integrator.Scrape(squad.ComscoreCode, squad.IsPointBased);
      MessageBox.Show("Scrape completed");
			App.MainDockWindow.UpdateStatus("Scraped " + squad.Title);
    }

    private void watch_click(object sender, RoutedEventArgs e)
    {
      var squad = (SquadViewModel)((Button)sender).DataContext;
      Integrator.CreateWatcher(squad.ComscoreCode);
      MessageBox.Show("Watcher created");
			App.MainDockWindow.UpdateStatus("Watching " + squad.Title);
    }

    /// <summary>
    /// Stays false until the squads are first loaded and during a save's reload, so objective
    /// selections raised by binding are ignored then.
    /// </summary>
    private bool isLoaded { get; set; }
    
    private void squad_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The DataContext of the combo box is the squad. Every time the selected objectives change,
      // each selected objective is added to the squad's objectives and any objective that is
      // no longer selected is removed from them.
      if (e.PropertyName != "SelectedItems" || !isLoaded) return;
      // The handler assumes the event comes from a MultiComboBox whose DataContext is the squad
      // row.
      var mb = (MultiComboBox)sender;
      var squad = (SquadViewModel)mb.DataContext;
      if (squad == null) return;
      foreach (int objectiveId in mb.SelectedItems)
        squad.Objectives.Add(objectiveId);
      // Candidates for removal are copied to a list first, so removing them does not alter the
      // collection being enumerated.
      foreach (var objectiveId in squad.Objectives.Where(objectiveId => !mb.SelectedItems.Contains(objectiveId)).ToList())
        squad.Objectives.Remove(objectiveId);
    }

    private void remove_MouseDown(object sender, MouseButtonEventArgs e)
    {
      var bowlerInSquad = (BowlerSquadViewModel)((Image)sender).DataContext;
      if (MessageBox.Show("Removing a bowler from a squad will delete all of their scores as well. Continue?", "Confirm", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
      {
        // The bowler is removed in the database first and then from bowlerlist, which updates the
        // detail grid; the title counts are not recalculated.
        DataService.RemoveBowlerFromSquad(bowlerInSquad.BowlerId, bowlerInSquad.SquadId);
        bowlerlist.Remove(bowlerInSquad);
        MessageBox.Show("Bowler removed from squad");
				App.MainDockWindow.UpdateStatus(string.Format("{0} {1} removed from Squad Id {2}", bowlerInSquad.Firstname, bowlerInSquad.Surname, bowlerInSquad.SquadId));
      }
    }

    private void promote_MouseDown(object sender, MouseButtonEventArgs e)
    {
      var image = sender as Image;
      var iSquad = image.DataContext as BowlerSquadViewModel;
      if (image == null || iSquad == null) return;
      // The menu is built once per image and reopened on later clicks, so squads added afterwards
      // do not appear in it.
      if (image.ContextMenu != null)
      {
        image.ContextMenu.IsOpen = true;
        return;
      }

      // No menu created, create one now.
      var cm = new ContextMenu();
      cm.Items.Add(new MenuItem() { Header = "With carry over...", FontWeight = FontWeights.Bold, IsEnabled = false });
      // Every squad except the bowler's current one is offered, in start order, once under each
      // heading. Each item's Tag holds the target squad id and its DataContext holds the bowler.
      foreach (var to in DataService.GetSquads().Where(x => x.Id != iSquad.SquadId).OrderBy(x => x.Start))
      {
        var mi = new MenuItem() { Header = to.Title, Tag = to.Id, DataContext = iSquad };
        mi.Click += new RoutedEventHandler(mi_Click);
        cm.Items.Add(mi);
      }

      cm.Items.Add(new MenuItem() { Header = "No carry over...", FontWeight = FontWeights.Bold, IsEnabled = false });
      foreach (var to in DataService.GetSquads().Where(x => x.Id != iSquad.SquadId).OrderBy(x => x.Start))
      {
        var mi = new MenuItem() { Header = to.Title, Tag = to.Id, DataContext = iSquad };
        mi.Click += new RoutedEventHandler(mi_ClickCarryless);
        cm.Items.Add(mi);
      }

      image.ContextMenu = cm;
      image.ContextMenu.IsOpen = true;
    }

    void mi_ClickCarryless(object sender, RoutedEventArgs e)
    {
      var mi = sender as MenuItem;
      // The bowler is copied to the target squad with every carry value set to zero.
      var squad = mi.DataContext as BowlerSquadViewModel;
      // This lookup only supplies the name for the status message. First throws if the source
      // squad has no game record for this bowler.
      var bowlerInSquad = DataService.GetBowlerGamesInSquad(squad.SquadId).Where(x => x.BowlerId == squad.BowlerId).First();
      var sq = new BowlerSquadViewModel()
      {
        BowlerId = squad.BowlerId,
        Average = squad.Average,
        CarryGames = 0,
        CarryHandicap = 0,
        CarryScratch = 0,
        DrawNumber = squad.Rank,
        ComscoreId = squad.Rank,
        Rank = squad.Rank,
        Gender = squad.Gender,
        SquadId = (int)mi.Tag,
        BonusPerGame = squad.BonusPerGame
      };
      // The false flag is the same one saveSeeds_click passes as true.
      DataService.SaveBowlerInSquad(sq, false);
			App.MainDockWindow.UpdateStatus(string.Format("{0} {1} copied to {2}", bowlerInSquad.Firstname, bowlerInSquad.Surname, mi.Header));
    }

    void mi_Click(object sender, RoutedEventArgs e)
    {
      var mi = sender as MenuItem;
      var squad = mi.DataContext as BowlerSquadViewModel;
      var bowlerInSquad = DataService.GetBowlerGamesInSquad(squad.SquadId).Where(x => x.BowlerId == squad.BowlerId).First();
      var sq = new BowlerSquadViewModel()
      { BowlerId = squad.BowlerId, Average = squad.Average};

      // Carried games are the games with a scratch score in the source squad plus any games that
      // squad had already carried in. For example, 3 scored games plus 2 carried gives 5. The
      // pinfall carries in the same way; the handicap pinfall is the bowler's total in the source
      // squad's handicap objective, or the scratch pinfall where it has none.
      sq.CarryGames = bowlerInSquad.Games.Count(x => x.Scratch.HasValue) + (squad.CarryGames ?? 0);
      sq.CarryScratch = bowlerInSquad.ScratchTotal + (squad.CarryScratch ?? 0);
      // Only the first objective marked IsHcp among the source squad's objectives is used.
      var hcpObjective = DataService.GetSquad(squad.SquadId).Objectives.Select(DataService.GetObjective).FirstOrDefault(x => x.IsHcp);
      // First throws if the handicap standings have no entry for this bowler in the source squad.
      sq.CarryHandicap = hcpObjective == null ? sq.CarryScratch : DataService.GetObjectiveStandings(hcpObjective.Id).Bowlers.First(x => x.BowlerId == squad.BowlerId && x.SquadId == squad.SquadId).Total;
      sq.DrawNumber = squad.Rank;
      sq.ComscoreId = squad.Rank;
      sq.Rank = squad.Rank;
      sq.Gender = squad.Gender;
      sq.SquadId = (int)mi.Tag;
      sq.BonusPerGame = squad.BonusPerGame;
      DataService.SaveBowlerInSquad(sq, false);
			App.MainDockWindow.UpdateStatus(string.Format("{0} {1} copied with pinfall to {2}", bowlerInSquad.Firstname, bowlerInSquad.Surname, mi.Header));
    }

    private void delete_click(object sender, MouseButtonEventArgs e)
    {
      var squad = (SquadViewModel)((Image)sender).DataContext;
      if (MessageBox.Show("Do you wish to delete this Squad from the system completely? This will also remove the links to any bowlers, progressions, or objectives but will not delete the bowler, progression, or objective itself.", "Confirm Delete", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
      {
        // A second confirmation is required only when at least one bowler in the squad has a
        // positive scratch total.
        var gameCount = DataService.GetBowlerGamesInSquad(squad.Id).Count(x => x.ScratchTotal > 0 );
        if(gameCount > 0 )
          if( MessageBox.Show("THERE ARE SCORES IN THIS SQUAD, ARE YOU REALLY SURE YOU WANT TO DELETE THEM?", "Confirm Delete of scores", MessageBoxButton.YesNo)!=MessageBoxResult.Yes)
            return;
        DataService.DeleteSquad(squad.Id);
        // Unlike Cancel and Save, this reload does not sort the squads by Start.
        dataGrid.ItemsSource = list = DataService.GetSquads();
        App.MainDockWindow.UpdateStatus("Squad " + squad.Code + ": " + squad.Title + " removed");
      }
    }
  }
}
