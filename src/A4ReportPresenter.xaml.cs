/*
 * Builds C1Report reports from the event's data and shows them in the viewer, with export to text,
 * Excel and HTML files. Each report method fetches data from DataService and flattens it into rows
 * of anonymous objects. It then calls DoReport, which loads a named definition from Reports.xml
 * and binds those rows. On success the method fills page header fields and calls RefreshView. The
 * report field holds the latest report, which the export handlers render, and Id supplies their
 * default file name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using C1.C1Report;
using Microsoft.Win32;
using Simpler.Tenpin.Sprint.Transports;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Simpler.Tenpin.Sprint.ViewModels;
using System.Linq;
using System.Security.Permissions;
namespace Simpler.Tenpin.Sprint
{
    public partial class A4ReportPresenter : UserControl
    {
        /// <summary>
        /// Every report definition is read from Reports.xml in the application's base directory,
        /// with the path built once per process.
        /// </summary>
        private static readonly string REPORTDEFINITIONPATH = AppDomain.CurrentDomain.BaseDirectory + @"\Reports.xml";

        /// <summary>
        /// Replaced only by a DoReport call that returns true, so it stays null until some report
        /// has been loaded.
        /// </summary>
        private C1Report report;
        /// <summary>
        /// The same wrapper is also handed to the report as its Recordset in DoReport.
        /// </summary>
        private ReportDataSource datasource;

        public A4ReportPresenter()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Each report method sets this only while it is null, so the first report shown names
        /// every later export from this control.
        /// </summary>
        public Object Id { get; set; }
        private void NoData()
        {
            // Shown only when DoReport receives a non-null but empty collection.
            MessageBox.Show("No Data!");
        }
        /// <summary>
        /// An empty collection shows the message and returns false, leaving report untouched. A
        /// null collection is swapped for an empty one and still loads, returning true with no
        /// rows. Callers must check the result before touching report.Sections.
        /// </summary>
        private bool DoReport(ObservableCollection<object> dataOC, string reportName)
        {
            #region Load
            if (dataOC != null && dataOC.Count < 1)
            {
                NoData();
                return false;
            }
            else if (dataOC == null)
                dataOC = new ObservableCollection<object>();
            #endregion
            // The report is replaced only once there is data, so after an aborted call the
            // export buttons still act on the report shown.
            report = new C1Report();
            // The reportName passed by the caller must match a report name inside the definition
            // file.
            report.Load(REPORTDEFINITIONPATH, reportName);
            // The chained assignment stores the new wrapper in the field and binds it to the
            // report in one step.
            report.DataSource.Recordset = this.datasource = new ReportDataSource(dataOC);
            return true;
        }
        private void RefreshView()
        {
            // Each caller fills the page header fields before calling this.
            this.reportViewer.Document = this.report.C1Document.FixedDocumentSequence;
        }

        internal void ObjectiveResult(int oId)
        {
            var standings = DataService.GetObjectiveStandings(oId);
            // With SplitGenders the rows are grouped by Gender and then ranked within each group.
            // Otherwise every key is 0, so only Rank orders them.
            var bowlers = standings.Bowlers.OrderBy(x => standings.SplitGenders ? x.Gender : 0).ThenBy(x => x.Rank).ToList();
            var objectiveResults = ConvertForStandings(bowlers, standings);

            // A false result means no rows, so the header and viewer are left as they were.
            bool result = DoReport(objectiveResults, "ObjectiveStandings");
            if (result)
            {
                report.Sections.PageHeader.Fields["eventName"].Text = DataService.Settings.Title;
                RefreshView();
            }
            // The standings title becomes the export file name only if no earlier report set Id.
            if (this.Id == null)
                Id = standings.Title;
        }
        /// <summary>
        /// Same steps as ObjectiveResult but with the ObjectiveStandingsMP report definition.
        /// </summary>
        internal void ObjectiveResultLS(int oId)
        {
            var standings = DataService.GetObjectiveStandings(oId);
            var bowlers = standings.Bowlers.OrderBy(x => standings.SplitGenders ? x.Gender : 0).ThenBy(x => x.Rank).ToList();
            var objectiveResults = ConvertForStandings(bowlers, standings);

            bool result = DoReport(objectiveResults, "ObjectiveStandingsMP");
            if (result)
            {
                report.Sections.PageHeader.Fields["eventName"].Text = DataService.Settings.Title;
                RefreshView();
            }
            if (this.Id == null)
                Id = standings.Title;
        }
        internal void MatchplayDrawMale()
        {
            // The match cards for squad 4 are sorted by game and then lane.
            var drawmaster = DataService.GetSquadMatchCards(4).OrderBy(x => x.GameNo).ThenBy(x => x.Lane);

            ObservableCollection<object> dataOC = new ObservableCollection<object>();

            // Each distinct game number gives one row, in ascending order, holding the bowler on
            // each of lanes 1 to 14. Single throws unless each of those lanes has exactly one card
            // for that game.
            foreach (int gameno in drawmaster.Select(x => x.GameNo).Distinct().OrderBy(x=> x))
            {
                dataOC.Add(new
                {
                    GameNo = gameno,
                    Lane1 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 1).Bowler,
                    Lane2 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 2).Bowler,
                    Lane3 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 3).Bowler,
                    Lane4 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 4).Bowler,
                    Lane5 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 5).Bowler,
                    Lane6 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 6).Bowler,
                    Lane7 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 7).Bowler,
                    Lane8 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 8).Bowler,
                    Lane9 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 9).Bowler,
                    Lane10 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 10).Bowler,
                    Lane11 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 11).Bowler,
                    Lane12 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 12).Bowler,
                    Lane13 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 13).Bowler,
                    Lane14 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 14).Bowler
                });
            }
            // If squad 4 has no cards, there are no games and the collection is empty, so DoReport
            // shows "No Data!" and returns false.
            bool result = DoReport(dataOC, "MatchplayDrawMaster");
            if (result)
            {
                report.Sections.PageHeader.Fields["eventName"].Text = DataService.Settings.Title;
                report.Sections.PageHeader.Fields["squadLabel"].Text = "Male Matchplay Draw Master";
                RefreshView();
            }
            if (this.Id == null)
                Id = "Male Matchplay Draw Master";
        }
        /// <summary>
        /// Same as ObjectiveResultLS with the objective fixed at 2.
        /// </summary>
        internal void MaleMatchplayResult()
        {
            var standings = DataService.GetObjectiveStandings(2);
            var bowlers = standings.Bowlers.OrderBy(x => standings.SplitGenders ? x.Gender : 0).ThenBy(x => x.Rank).ToList();
            var objectiveResults = ConvertForStandings(bowlers, standings);

            bool result = DoReport(objectiveResults, "ObjectiveStandingsMP");
            if (result)
            {
                report.Sections.PageHeader.Fields["eventName"].Text = DataService.Settings.Title;
                RefreshView();               
            }
            if (this.Id == null)
                Id = standings.Title;
        }

        internal void MatchplayDrawFemale()
        {
            // The female draw uses the match cards of squad 5.
            var drawmaster = DataService.GetSquadMatchCards(5).OrderBy(x => x.GameNo).ThenBy(x => x.Lane);

            ObservableCollection<object> dataOC = new ObservableCollection<object>();

            foreach (int gameno in drawmaster.Select(x => x.GameNo).Distinct().OrderBy(x => x))
            {
                // Lanes 15 to 24 fill columns Lane1 to Lane10, so lane 15 goes in Lane1 and lane
                // 24 in Lane10.
                dataOC.Add(new
                {
                    GameNo = gameno,
                    Lane1 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 15).Bowler,
                    Lane2 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 16).Bowler,
                    Lane3 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 17).Bowler,
                    Lane4 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 18).Bowler,
                    Lane5 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 19).Bowler,
                    Lane6 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 20).Bowler,
                    Lane7 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 21).Bowler,
                    Lane8 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 22).Bowler,
                    Lane9 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 23).Bowler,
                    Lane10 = drawmaster.Single(x => x.GameNo == gameno && x.Lane == 24).Bowler
                });
            }
            bool result = DoReport(dataOC, "MatchplayDrawMasterF");
            if (result)
            {
                report.Sections.PageHeader.Fields["eventName"].Text = DataService.Settings.Title;
                report.Sections.PageHeader.Fields["squadLabel"].Text = "Female Matchplay Draw Master";
                RefreshView();
            }
            if (this.Id == null)
                Id = "Female Matchplay Draw Master";
        }
        /// <summary>
        /// Turns each bowler into one row with fixed columns, kept in the order of the list. In a
        /// handicap event the Bowler text also carries the handicap, e.g. "Name (190 [20])",
        /// otherwise "Name (190)". Pins uses Total when it is above zero, otherwise Scratch. G1 to
        /// G21 hold the first 21 game scores from Assembler.GetScore. Gender holds the group
        /// heading, "Title - Male" when SplitGenders is set and just the title otherwise. IsHdcp is
        /// always the string "True".
        /// </summary>
        internal ObservableCollection<object> ConvertForStandings(List<ObjectiveBowlerResultsViewModel> list, ObjectiveResultsViewModel obj)
        {
            ObservableCollection<object> dataOC = new ObservableCollection<object>();

            list.ForEach(x => dataOC.Add(new
            {
                Rank = x.Rank,
                Bowler = obj.IsHandicap ? string.Format("{0} ({1} [{2}])", x.BowlerName, x.Average, Assembler.Handicap(x.Games)) : string.Format("{0} ({1})", x.BowlerName, x.Average),
                Pins = x.Total > 0 ? x.Total : x.Scratch,
                Average = x.ActualAverage,
                G1 = Assembler.GetScore(x.Games, 1),
                G2 = Assembler.GetScore(x.Games, 2),
                G3 = Assembler.GetScore(x.Games, 3),
                G4 = Assembler.GetScore(x.Games, 4),
                G5 = Assembler.GetScore(x.Games, 5),
                G6 = Assembler.GetScore(x.Games, 6),
                G7 = Assembler.GetScore(x.Games, 7),
                G8 = Assembler.GetScore(x.Games, 8),
                G9 = Assembler.GetScore(x.Games, 9),
                G10 = Assembler.GetScore(x.Games, 10),
                G11 = Assembler.GetScore(x.Games, 11),
                G12 = Assembler.GetScore(x.Games, 12),
                G13 = Assembler.GetScore(x.Games, 13),
                G14 = Assembler.GetScore(x.Games, 14),
                G15 = Assembler.GetScore(x.Games, 15),
                G16 = Assembler.GetScore(x.Games, 16),
                G17 = Assembler.GetScore(x.Games, 17),
                G18 = Assembler.GetScore(x.Games, 18),
                G19 = Assembler.GetScore(x.Games, 19),
                G20 = Assembler.GetScore(x.Games, 20),
                G21 = Assembler.GetScore(x.Games, 21),
                Hcp = Assembler.Handicap(x.Games),
                Gender = obj.SplitGenders ? string.Format("{0} - {1}", obj.Title, x.Gender.ToString()) : obj.Title,
                IsHdcp = "True"
            }));

            return dataOC;
        }

        #region Exports
        private void txtexport_click(object sender, RoutedEventArgs e)
        {
            // Each export does nothing until a report has been created; every report sets Id.
            if (this.report != null)
            {
                // The suggested file name is Id's text, and the .txt extension is added when the
                // user types none.
                SaveFileDialog saveDialog = new SaveFileDialog
                {
                    AddExtension = true,
                    FileName = Id.ToString(),
                    DefaultExt = ".txt",
                    Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*"
                };
                // ShowDialog returns a nullable bool, so a cancelled or null result skips the
                // export.
                if (saveDialog.ShowDialog() == true && !string.IsNullOrEmpty(saveDialog.FileName))
                    report.RenderToFile(saveDialog.FileName, FileFormatEnum.Text);
            }
        }
        /// <summary>
        /// Same flow as the text export but renders in Excel format to an .xls default.
        /// </summary>
        private void xlexport_click(object sender, RoutedEventArgs e)
        {
            if (this.report != null)
            {
                SaveFileDialog saveDialog = new SaveFileDialog
                {
                    AddExtension = true,
                    FileName = Id.ToString(),
                    DefaultExt = ".xls",
                    Filter = "Excel files (*.xls)|*.xls|All files (*.*)|*.*"
                };
                if (saveDialog.ShowDialog() == true && !string.IsNullOrEmpty(saveDialog.FileName))
                    report.RenderToFile(saveDialog.FileName, FileFormatEnum.Excel);
            }
        }
        /// <summary>
        /// Same flow as the other exports but renders HTML.
        /// </summary>
        private void htmlexport_click(object sender, RoutedEventArgs e)
        {
            if (this.report != null)
            {
                SaveFileDialog saveDialog = new SaveFileDialog
                {
                    AddExtension = true,
                    FileName = Id.ToString(),
                    DefaultExt = ".html",
                    Filter = "HTML files (*.html)|*.html|All files (*.*)|*.*"
                };
                if (saveDialog.ShowDialog() == true && !string.IsNullOrEmpty(saveDialog.FileName))
                    report.RenderToFile(saveDialog.FileName, FileFormatEnum.HTML);
            }
        }

        #endregion
    }
}
