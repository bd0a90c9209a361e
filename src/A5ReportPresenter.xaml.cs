/*
 * Builds printable sheets for one squad's lane assignments and shows them in a report viewer, and
 * saves the shown report as text, Excel or HTML. Each builder reads card records from DataService
 * and shapes them into flat anonymous rows. It passes the rows to DoReport, which loads a named
 * layout from the definition file and binds the rows. Only when that succeeds does the builder
 * fill the page header fields and call RefreshView. The shared report field links the builders to
 * the export handlers, and Id supplies the default export file name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using C1.C1Report;
using C1.WPF.C1Report;
using Microsoft.Win32;

namespace Simpler.Tenpin.Sprint
{
    /// <summary>
    /// Interaction logic for A5ReportPresenter.xaml
    /// </summary>
    public partial class A5ReportPresenter : UserControl
    {
        /// <summary>
        /// Computed once, when the type is first used, from the application's base directory, so
        /// every report layout comes from the same file.
        /// </summary>
        private static string REPORTDEFINITIONPATH = AppDomain.CurrentDomain.BaseDirectory + "\\Reports.xml";
        
        /// <summary>
        /// Null until the first DoReport call that has data, which is why every export handler
        /// checks it. Each later successful call replaces it.
        /// </summary>
        private C1Report report;
        /// <summary>
        /// Holds the same ReportDataSource that DoReport hands to the report, and is replaced
        /// together with it.
        /// </summary>
        private ReportDataSource datasource;
        
        public A5ReportPresenter()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// LaneCards and MatchCards set this from the squad title. The export dialogs call ToString
        /// on it for their suggested file name.
        /// </summary>
        public object Id { get; set; }

        private void NoData()
        {
            System.Windows.MessageBox.Show("No Data!");
        }
        
        /// <summary>
        /// A true result means report now holds the named layout bound to dataOC. Callers touch
        /// header fields and RefreshView only after a true result, because those steps read report.
        /// </summary>
        internal bool DoReport(ObservableCollection<object> dataOC,
                              string reportName
                              )
        {
            if (dataOC.Count < 1)
            {
                NoData();
                return false;
            }
            
            // The definition file sits next to the executable, and reportName must match a report
            // defined inside it. The report is replaced only once there is data, so an export
            // after an empty run renders the report still shown.
            report = new C1Report();
            report.Load(REPORTDEFINITIONPATH, reportName);
            report.DataSource.Recordset = datasource = new ReportDataSource(dataOC);
            return true;
        }

        private void RefreshView()
        {
            // Assumes report is loaded. Each caller runs this only after DoReport has returned
            // true.
            reportViewer.Document = report.C1Document.FixedDocumentSequence;
        }
        
        internal void LaneCards(int squad)
        {
            // The key is the odd lane that starts a pair. The value queue holds that pair's rows,
            // one for each game.
            ConcurrentDictionary<int, ConcurrentQueue<object>> dict = new ConcurrentDictionary<int, ConcurrentQueue<object>>();
            var sq = DataService.GetSquad(squad);
            Id = sq.Title;
            // The order is lane, then game, then bowler name. Each lookup below filters and
            // re-sorts by bowler, so the rows inside a lane do not depend on this order.
            var gs = DataService.GetSquadCards(squad).OrderBy(x => x.Lane).ThenBy(x => x.GameNo).ThenBy(x => x.Bowler);

            // Only odd lanes start a pair, so lanes 1 and 2 form one card, then lanes 3 and 4, and
            // so on. An even lane prints only as the partner of the odd lane below it. If lane 8
            // has cards but lane 7 has none, lane 8 gets no rows.
            gs.Select(x => x.Lane).Where(x => x % 2 != 0).Distinct().AsParallel().ForAll((l) =>
            {
                ConcurrentQueue<object> processed = new ConcurrentQueue<object>();
                // The game range covers the whole squad, not just this pair. For games 1 to 3,
                // each pair gets exactly three rows, and a lane with no card in a game shows blank
                // names.
                for (var g = gs.Min(x => x.GameNo); g <= gs.Max(x => x.GameNo); g++)
                {
                    // Up to three bowlers per lane are taken, in name order. A fourth bowler and
                    // any later ones on the same lane and game are not printed.
                    var l1 = gs.Where(x => x.GameNo == g && x.Lane == l).Distinct().OrderBy(x => x.Bowler);
                    var l2 = gs.Where(x => x.GameNo == g && x.Lane == l + 1).Distinct().OrderBy(x => x.Bowler);
                    var b1 = l1.ElementAtOrDefault(0);
                    var b2 = l1.ElementAtOrDefault(1);
                    var b3 = l1.ElementAtOrDefault(2);
                    var b4 = l2.ElementAtOrDefault(0);
                    var b5 = l2.ElementAtOrDefault(1);
                    var b6 = l2.ElementAtOrDefault(2);
                    // bowler7 and every sig field are always empty strings. Missing bowlers become
                    // empty strings rather than null.
                    processed.Enqueue(new
                    {
                        lane1 = l.ToString(),
                        lane2 = (l + 1).ToString(),
                        gameno = String.Format("{0}", g),
                        bowler1 = b1 == null ? string.Empty : b1.Bowler,
                        bowler2 = b2 == null ? string.Empty : b2.Bowler,
                        bowler3 = b3 == null ? string.Empty : b3.Bowler,
                        bowler4 = b4 == null ? string.Empty : b4.Bowler,
                        bowler5 = b5 == null ? string.Empty : b5.Bowler,
                        bowler6 = b6 == null ? string.Empty : b6.Bowler,
                        bowler7 = string.Empty,
                        sig1 = string.Empty,
                        sig2 = string.Empty,
                        sig3 = string.Empty,
                        sig4 = string.Empty,
                        sig5 = string.Empty,
                        sig6 = string.Empty,
                        sig7 = string.Empty
                    });
                }
                // Each odd lane is handled by exactly one parallel worker, so the key is added
                // once and the update delegate is not reached in practice. The queue holds that
                // pair's rows for every game.
                dict.AddOrUpdate(l, processed, (key, oldValue) => oldValue = processed);

            });
            
            // The rows of all pairs are gathered into one list, which becomes the single record
            // set for the report.
            List<object> results = new List<object>();
            // The parallel loop finishes lanes in any order, so the pairs are put back in
            // ascending lane order here. Rows inside one queue keep their game order.
            foreach (var l in dict.Keys.OrderBy(x => x))
            {
                results.AddRange(dict[l]);
            }

            // With no squad cards, no pairs are produced, and DoReport shows its message and keeps
            // the previous report.
            if (DoReport(new ObservableCollection<object>(results),
                 "LaneScoreCard"))
            {
                report.Sections.PageHeader.Fields["eventName"].Text = DataService.Settings.Title;
                // The squad title is followed by the start time, written as weekday, month name,
                // day, year and then a 12-hour clock time with AM or PM.
                report.Sections.PageHeader.Fields["squadLabel"].Text = string.Format("{0}, {1}", sq.Title, sq.Start.ToString("dddd MMMM d, yyyy - hh:mm tt"));
                RefreshView();
            }
        }

        /// <summary>
        /// Follows the same pairing and game loop as LaneCards. Each row, though, carries only the
        /// first bowler by name on each lane of the pair, with that bowler's score fields. Any
        /// other bowlers on those lanes are left out.
        /// </summary>
        internal void MatchCards(int squad)
        {
            ConcurrentDictionary<int, ConcurrentQueue<object>> dict = new ConcurrentDictionary<int, ConcurrentQueue<object>>();
            var sq = DataService.GetSquad(squad);
            Id = sq.Title;
            // The match card records supply the score fields read below (QualScores, QualSumm,
            // BestBlock, OverUnder).
            var gs = DataService.GetSquadMatchCards(squad).OrderBy(x => x.Lane).ThenBy(x => x.GameNo).ThenBy(x => x.Bowler);

            gs.Select(x => x.Lane).Where(x => x % 2 != 0).Distinct().AsParallel().ForAll((l) =>
            {
                ConcurrentQueue<object> processed = new ConcurrentQueue<object>();
                for (var g = gs.Min(x => x.GameNo); g <= gs.Max(x => x.GameNo); g++)
                {
                    var l1 = gs.Where(x => x.GameNo == g && x.Lane == l).Distinct().OrderBy(x => x.Bowler);
                    var l2 = gs.Where(x => x.GameNo == g && x.Lane == l + 1).Distinct().OrderBy(x => x.Bowler);
                    var b1 = l1.ElementAtOrDefault(0);
                    var b2 = l1.ElementAtOrDefault(1);
                    var b3 = l1.ElementAtOrDefault(2);
                    var b4 = l2.ElementAtOrDefault(0);
                    var b5 = l2.ElementAtOrDefault(1);
                    var b6 = l2.ElementAtOrDefault(2);
                    processed.Enqueue(new
                    {
                        lane1 = l.ToString(),
                        lane2 = (l + 1).ToString(),
                        gameno = String.Format("{0}", g),
                        bowler1 = b1 == null ? string.Empty : b1.Bowler,
                        bowler2 = b4 == null ? string.Empty : b4.Bowler,
                        sig1 = string.Empty,
                        sig2 = string.Empty,
                        score1 = b1 == null ? string.Empty : b1.QualScores,
                        total1 = b1 == null ? string.Empty : b1.QualSumm,
                        block1 = b1 == null ? string.Empty : b1.BestBlock,
                        result1 = b1 == null ? string.Empty : b1.OverUnder,
                        score2 = b4 == null ? string.Empty : b4.QualScores,
                        total2 = b4 == null ? string.Empty : b4.QualSumm,
                        block2 = b4 == null ? string.Empty : b4.BestBlock,
                        result2 = b4 == null ? string.Empty : b4.OverUnder
                    });
                }
                // As in LaneCards, each odd lane is written by one worker only, so this stores
                // that pair's queue.
                dict.AddOrUpdate(l, processed, (key, oldValue) => oldValue = processed);

            });
            
            List<object> results = new List<object>();
            // The keys are sorted so the cards print in ascending lane order, whatever order the
            // parallel workers finished in.
            foreach (var l in dict.Keys.OrderBy(x => x))
            {
                results.AddRange(dict[l]);
            }

            if (DoReport(new ObservableCollection<object>(results),
                 "MatchplayCard"))
            {
                report.Sections.PageHeader.Fields["eventName"].Text = DataService.Settings.Title;
                report.Sections.PageHeader.Fields["squadLabel"].Text = string.Format("{0}, {1}", sq.Title, sq.Start.ToString("dddd MMMM d, yyyy - hh:mm tt")); 
                RefreshView();
            }
        }

        /// <summary>
        /// Produces one row per bowler per game for squad 5, listing the bowler's lane and the
        /// bowler on the paired lane. Rows are sorted by bowler name and then by game number.
        /// </summary>
        internal void MatchPersonalDrawFemale()
        {
            var squadno = 5;
            var sq = DataService.GetSquad(squadno);
            var gs = DataService.GetSquadMatchCards(squadno).OrderBy(x => x.Lane).ThenBy(x => x.GameNo).ThenBy(x => x.Bowler);
            ObservableCollection<object> results = new ObservableCollection<object>();
            foreach (var bowler in gs.Select(x => x.Bowler).Distinct().OrderBy(x => x))
            {
                // These are the games this bowler has a card in, in ascending order. A bowler who
                // misses a game simply has no row for it.
                foreach (var game in gs.Where(x => x.Bowler == bowler).Select(x => x.GameNo).OrderBy(x => x))
                {
                    var lane = gs.Single(x => x.Bowler == bowler && x.GameNo == game).Lane;
                    // Single throws if a bowler has two rows in one game, or if the partner lane
                    // has more than one bowler; an empty partner lane prints blank. The partner
                    // lane is the other half of the pair: lane 4 pairs with 3, lane 3 with 4.
                    results.Add(new { Draw = bowler, game = game, lane = lane, partner = gs.Where(x => x.GameNo == game && x.Lane == ((lane % 2 == 0 ? lane - 1 : lane + 1))).Select(x => x.Bowler).SingleOrDefault() ?? string.Empty });
                }
            }

            // Only the event name is set here, and Id is not changed. An export after this method
            // therefore suggests the file name left by the last LaneCards or MatchCards call.
            if (DoReport(new ObservableCollection<object>(results), "MatchplayPersonalDraw"))
            {
                report.Sections.PageHeader.Fields["eventName"].Text = DataService.Settings.Title;
                RefreshView();
            }
        }

        /// <summary>
        /// Does the same as MatchPersonalDrawFemale but for squad 4, and uses the same
        /// MatchplayPersonalDraw layout.
        /// </summary>
        internal void MatchPersonalDrawMale()
        {
            var squadno = 4;
            var sq = DataService.GetSquad(squadno);
            var gs = DataService.GetSquadMatchCards(squadno).OrderBy(x => x.Lane).ThenBy(x => x.GameNo).ThenBy(x => x.Bowler);
            ObservableCollection<object> results = new ObservableCollection<object>();
            foreach (var bowler in gs.Select(x => x.Bowler).Distinct().OrderBy(x => x))
            {
                foreach (var game in gs.Where(x => x.Bowler == bowler).Select(x => x.GameNo).OrderBy(x => x))
                {
                    var lane = gs.Single(x => x.Bowler == bowler && x.GameNo == game).Lane;
                    results.Add(new { Draw = bowler, game = game, lane = lane, partner = gs.Where(x => x.GameNo == game && x.Lane == ((lane % 2 == 0 ? lane - 1 : lane + 1))).Select(x => x.Bowler).SingleOrDefault() ?? string.Empty });
                }
            }

            if (DoReport(new ObservableCollection<object>(results), "MatchplayPersonalDraw"))
            {
                report.Sections.PageHeader.Fields["eventName"].Text = DataService.Settings.Title;
                RefreshView();
            }
        }

        /// <summary>
        /// This handler does nothing until a report has been built. The report file is written only
        /// when the dialog returns true with a non-empty name. ShowDialog returns a nullable bool,
        /// so a cancelled dialog or a null result both fail the check.
        /// </summary>
        private void txtexport_click( object sender, RoutedEventArgs e )
        {
            if (report != null)
            {
                var dlg = new SaveFileDialog
                {
                    AddExtension = true,
                    FileName = Id.ToString(),
                    DefaultExt = ".txt",
                    Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*"
                };

                // Show save file dialog box
                var result = dlg.ShowDialog();

                // Process save file dialog box results
                if (result == true && !string.IsNullOrEmpty(dlg.FileName))
                {
                    // This renders the report currently shown; a later build that found no
                    // data leaves it in place.
                    report.RenderToFile(dlg.FileName, FileFormatEnum.Text);

                }
            }
        }
        
        /// <summary>
        /// Saves the currently loaded report in Excel format, with the same null check and dialog
        /// handling as the text export.
        /// </summary>
        private void xlexport_click( object sender, RoutedEventArgs e )
        {
            if (report != null)
            {
                var dlg = new SaveFileDialog
                {
                    AddExtension = true,
                    FileName = Id.ToString(),
                    DefaultExt = ".xls",
                    Filter = "Excel files (*.xls)|*.xls|All files (*.*)|*.*"
                };

                // Show save file dialog box
                var result = dlg.ShowDialog();

                // Process save file dialog box results
                if (result == true && !string.IsNullOrEmpty(dlg.FileName))
                {
                    report.RenderToFile(dlg.FileName, FileFormatEnum.Excel);

                }
            }

        }
        
        /// <summary>
        /// Saves the currently loaded report as HTML, with the same null check and dialog handling
        /// as the other two exports.
        /// </summary>
        private void htmlexport_click( object sender, RoutedEventArgs e )
        {
            if (report != null)
            {
                var dlg = new SaveFileDialog
                {
                    AddExtension = true,
                    FileName = Id.ToString(),
                    DefaultExt = ".html",
                    Filter = "HTML files (*.html)|*.html|All files (*.*)|*.*"
                };

                // Show save file dialog box
                var result = dlg.ShowDialog();

                // Process save file dialog box results
                if (result == true && !string.IsNullOrEmpty(dlg.FileName))
                {
                    report.RenderToFile(dlg.FileName, FileFormatEnum.HTML);

                }
            }
        }

    }
}
