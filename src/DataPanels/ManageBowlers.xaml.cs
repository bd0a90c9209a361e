/*
 * Lists bowlers in a grid and fills or updates that list from a results web service, an .xlsx
 * sheet or per-bowler lookups, saving through DataService afterwards. The bowlers collection is
 * the grid's ItemsSource and is replaced whenever bowlers are reloaded, so later handlers work on
 * whichever collection is current. Adding and editing open a BowlerEditor inside a DialogPresenter
 * laid over the grid, and the grid stays hidden until the presenter completes. Long actions set a
 * wait cursor first and restore it when they finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Sprint.Panels.Dialogs;
using Simpler.Tenpin.Sprint.ViewModels;
using Simpler.Tenpin.Controls;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Diagnostics;
using System.IO;
using ExcelDataReader;

namespace Simpler.Tenpin.Sprint.DataPanels
{
    /// <summary>
    /// Interaction logic for ManageBowlers.xaml
    /// </summary>
    public partial class ManageBowlers : UserControl
    {
        /// <summary>
        /// Set only while a dialog is open; RaisePresenterDialog creates it and the completion
        /// handler removes and clears it.
        /// </summary>
        private DialogPresenter myPresenter;
        /// <summary>
        /// Bound to dataGrid; reloads replace this collection rather than clear it, so every
        /// replacement is assigned to ItemsSource as well.
        /// </summary>
        private ObservableCollection<BowlerViewModel> bowlers = new ObservableCollection<BowlerViewModel>();
        /// <summary>
        /// Counts consecutive blank rows during a spreadsheet read; it is reset when a read starts
        /// and on each non-blank row.
        /// </summary>
        private int blankCount;
        /// <summary>
        /// One dialog is reused, so the file picked last stays as the default name for the next
        /// import.
        /// </summary>
        private OpenFileDialog dialog = new OpenFileDialog();
        private Stopwatch sw = new Stopwatch();
        public ManageBowlers()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(ManageBowlers_Loaded);
            dialog.FileName = "*.xlsx"; //set XLSX as default extension
           
        }

        private void ManageBowlers_Loaded(object sender, RoutedEventArgs e)
        {
            // Loads the bowlers and hooks DataService events; squad changes refresh the squads
            // resource, and bowler changes reload the whole list.
            dataGrid.ItemsSource = bowlers = DataService.GetBowlers();
            DataService.OnSquadDetailsUpdated += (id) => DataService_OnSquadDetailsUpdated(id);
            DataService.OnSquadMembersChanged += (id) => DataService_OnSquadDetailsUpdated(id);
            DataService.OnBowlerDetailsUpdated += (id) => DataService_OnBowlerDetailsUpdated(id);
        }

        void DataService_OnBowlerDetailsUpdated(int bowlerId)
        {
            this.dataGrid.ItemsSource = bowlers = DataService.GetBowlers(); 
        }

        /// <summary>
        /// The squadId is not used; the whole "squads" ObjectDataProvider resource is queried
        /// again.
        /// </summary>
        void DataService_OnSquadDetailsUpdated(int squadId)
        {
            var provider = this.mainGrid.FindResource("squads") as System.Windows.Data.ObjectDataProvider;
            provider.Refresh();
        }

        private void import_click(object sender, RoutedEventArgs e)
        {
            // Nothing is imported until an event has been picked from the list that
            // slugSearch_Click fills.
            if (events.SelectedValue == null) return;

            Mouse.OverrideCursor = Cursors.Wait;

            // A failed download imports nothing and says why.
            List<TrophyQualifier> downloadedBowlers;
            try
            {
                downloadedBowlers = TenpinResultsWebAPI.GetTrophyQualifiers((int)events.SelectedValue, slug.Text, 0);
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                MessageBox.Show("Unable to download the qualifiers: " + ex.Message);
                return;
            }
            foreach (var b in downloadedBowlers)
            {
                // A qualifier with no average enters at 0, and its raw Gender number is cast
                // straight to the enum.
                var bowler = new BowlerViewModel()
                              {
                                  EnteringAvg = b.Average ?? 0,
                                  Surname = b.Surname,
                                  Firstname = b.Firstname,
                                  Membership = b.Membership,
                                  Rank = b.Rank,
                                  Gender = (Gender)b.Gender
                              };

                // Every imported bowler joins the squad selected at import time, if one is
                // selected.
                if (squad.SelectedItem != null)
                    bowler.Squads.Add((int) squad.SelectedValue);

                // New bowlers are appended to the bound list, and the whole list is then saved,
                // old rows included.
                bowlers.Add(bowler);
            }
            DataService.SaveBowlers(bowlers);
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        /// <summary>
        /// Imports one bowler a row from the first sheet of an .xlsx file. The first row names the
        /// columns (Firstname, Surname, Membership, Average, Gender, Rank); reading stops after two
        /// blank rows.
        /// </summary>
        private void xlimport_click(object sender, RoutedEventArgs e)
        {
            dialog.Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*";
            if (dialog.ShowDialog() != true || string.IsNullOrEmpty(dialog.FileName)) return;

            Mouse.OverrideCursor = Cursors.Wait;
            sw.Restart();
            var imported = new List<BowlerViewModel>();
            using (var stream = File.Open(dialog.FileName, FileMode.Open, FileAccess.Read))
            using (var reader = ExcelReaderFactory.CreateOpenXmlReader(stream))
            {
                List<string> columns = null;
                // Starts at zero so that a previous import's count cannot end this read early.
                blankCount = 0;
                // Only two blank rows in a row stop the read; a single blank row between bowlers
                // is skipped. For example, the rows data, blank, data, blank, blank end the read
                // after the second data row.
                while (blankCount < 2 && reader.Read())
                {
                    // Empty cells become empty strings, and every value is trimmed.
                    var cells = Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i)).Trim()).ToList();
                    if (columns == null)
                    {
                        // The first row read is always the header; "First Name" becomes
                        // "firstname", so lookups ignore spaces and case.
                        columns = cells.Select(x => x.Replace(" ", string.Empty).ToLower()).ToList();
                        continue;
                    }
                    if (cells.All(string.IsNullOrEmpty))
                    {
                        blankCount++;
                        continue;
                    }
                    blankCount = 0;
                    // A column missing from the header yields an empty string instead of failing.
                    Func<string, string> cell = name => columns.IndexOf(name) < 0 ? string.Empty : cells[columns.IndexOf(name)];
                    int average, rank;
                    // A non-numeric average becomes 0 and a non-numeric rank becomes null. Gender
                    // is Female for text starting with F in any case, such as "female", or for
                    // "1"; anything else, including a blank cell, gives Male.
                    imported.Add(new BowlerViewModel
                    {
                        Firstname = cell("firstname"),
                        Surname = cell("surname"),
                        Membership = cell("membership"),
                        EnteringAvg = int.TryParse(cell("average"), out average) ? average : 0,
                        Rank = int.TryParse(cell("rank"), out rank) ? rank : (int?)null,
                        Gender = cell("gender").StartsWith("F", StringComparison.OrdinalIgnoreCase) || cell("gender") == "1" ? Gender.Female : Gender.Male
                    });
                }
            }
            // Imported rows are saved but are not added to the bound bowlers list here.
            DataService.SaveBowlers(imported);
            Mouse.OverrideCursor = Cursors.Arrow;
            // The elapsed time covers reading and saving, because the stopwatch restarts only
            // after the dialog closes.
            App.MainDockWindow.UpdateStatus(string.Format("{0} bowlers imported in {1:n1} seconds", imported.Count, sw.Elapsed.TotalSeconds));
        }

        private void add_click(object sender, RoutedEventArgs e)
        {
            RaisePresenterDialog(new BowlerEditor(new BowlerViewModel()));
        }

        private void RaisePresenterDialog(PresentableDialog pd)
        {
            // Sized to this control's current size so that the presenter covers it.
            myPresenter = new DialogPresenter(pd, this.ActualHeight, this.ActualWidth);
            this.myPresenter.PresenterCompleted += new DialogPresenter.DialogCompletedEventHandler(this.myPresenter_PresenterCompleted);
            // Starts invisible and above every other canvas child; Show is called only after it
            // has been added to the canvas.
            myPresenter.Opacity = 0;
            Panel.SetZIndex(myPresenter, int.MaxValue);
            this.rootCanvas.Children.Add(this.myPresenter);
            // Hidden, not Collapsed, keeps the grid's layout space while the dialog is shown.
            this.mainGrid.Visibility = System.Windows.Visibility.Hidden;
            this.myPresenter.Show();
        }


        private void myPresenter_PresenterCompleted(object sender, EventArgs e)
        {
            // Undoes RaisePresenterDialog by removing the presenter, dropping the reference and
            // showing the grid again.
            this.rootCanvas.Children.Remove(this.myPresenter);
            this.myPresenter = null;
            this.mainGrid.Visibility = System.Windows.Visibility.Visible;
        }

        private void cancel_click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Replaces the list with a fresh copy from DataService, so edits that were not
                // saved disappear from the grid.
                this.dataGrid.ItemsSource = bowlers = DataService.GetBowlers();
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to fetch bowlers... Please try again");
            }

            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void slugSearch_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Fills the events list that import_click reads; if the call fails, the previous
                // list stays.
                events.ItemsSource = TenpinResultsWebAPI.GetTrophyEvents(slug.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("There's a problem with that slug, please check it and try again");
            }
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void delete_click(object sender, RoutedEventArgs e)
        {
            // The delete icon is an Image inside a grid row, so its DataContext is that row's
            // bowler.
            var bowl = (BowlerViewModel) ((Image) sender).DataContext;
            if (MessageBox.Show("Do you wish to delete " + bowl.Firstname + " " + bowl.Surname + " from the system completely?",
                              "Confirm Delete", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // The bowler is removed from storage first, then from the bound list so that its
                // row disappears.
                DataService.DeleteBowler(bowl.BowlerId);
                bowlers.Remove(bowl);
                App.MainDockWindow.UpdateStatus(bowl.Firstname + " " + bowl.Surname + " removed");
            }

        }

        private void bowler_edit(object sender, MouseButtonEventArgs e)
        {
            if (dataGrid.SelectedItem == null) return;
            // The selected bowler object itself is passed to the editor.
            this.RaisePresenterDialog(new BowlerEditor(dataGrid.SelectedItem as BowlerViewModel));

        }

        private void silvercheck_click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // Only six-character memberships not already marked silver are looked up, so a bowler
            // who is already silver is never reset to false.
            // A failed lookup leaves its bowler as it was; the others are still saved.
            try
            {
                // Lookups run in parallel, and a bowler becomes silver only when the reply is
                // exactly "true".
                bowlers.Where(x => !string.IsNullOrEmpty(x.Membership) && !x.IsSilver && x.Membership.Length == 6).AsParallel().ForAll(m =>
                    {
                        var response =
                            TenpinResultsWebAPI.PostAndReturnAsync(string.Empty,
                                                                   "Utility/SoftwareSilverLookup/" + m.Membership);
                        m.IsSilver = (response == "true");
                    });
            }
            catch (AggregateException ex)
            {
                // Only the message of the first failure is shown.
                MessageBox.Show("Some silver lookups failed: " + ex.InnerException.Message);
            }


            // Every bowler in the list is saved, whether or not its lookup ran.
            DataService.SaveBowlers(bowlers);

            App.MainDockWindow.UpdateStatus(string.Format("Silver Status scan completed"));
            Mouse.OverrideCursor = null;
        }

        private void membercheck_click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Only bowlers with no membership are looked up, by first name and surname. The
                // reply is stored as the membership without any check, so an empty reply leaves
                // the membership empty.
                bowlers.Where(x => string.IsNullOrEmpty(x.Membership)).AsParallel().ForAll(m =>
                {
                    m.Membership = TenpinResultsWebAPI.PostAndReturnAsync(string.Empty, "Utility/SoftwareMembershipLookup/" + m.Firstname + "/" + m.Surname);
                });
            }
            catch (AggregateException ex)
            {
                MessageBox.Show("Some membership lookups failed: " + ex.InnerException.Message);
            }

            DataService.SaveBowlers(bowlers);

            App.MainDockWindow.UpdateStatus(string.Format("Membership scan completed"));
            Mouse.OverrideCursor = null;
        }
    }
}
