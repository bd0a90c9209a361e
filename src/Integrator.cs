/*
 * Bridges a lane-scoring system's dBASE league files and the event's own data store. Each read
 * copies a league's code-named files to .dbf names and opens the folder through the Jet OLE DB
 * dBASE driver. It then maps each SCORES row to a bowler, first by row position and then by the
 * ADDRESS3 column, saves changed scratch scores (and, in points mode, head-to-head points) through
 * DataService, and posts objective standings to the results web API. CreateWatcher arms a file
 * watcher per league whose change events restart one shared ten-second timer, and that timer runs
 * the parameterless Scrape against whichever league changed last. All fields are static and shared
 * by every caller. CreateSquad works in the other direction, writing squad bowlers into a league's
 * BOWLERS table and copying the files back to their native names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Simpler.Tenpin.Sprint;
using System.IO;
using Simpler.Tenpin.Sprint.ViewModels;
using System.Data.OleDb;
using System.Data;
using System.Windows;
using Simpler.Tenpin.Integration;
namespace Simpler.Tenpin.Sprint
{
    /// <summary>
    /// Every member that does work is static; an instance only triggers Setup through its
    /// constructor.
    /// </summary>
    public class Integrator
    {
        /// <summary>
        /// Root folder holding one subfolder per league code, ending in a backslash. Setup picks it
        /// on each call, so it is only meaningful after Setup has run.
        /// </summary>
        private static string MASTERDBF;
        /// <summary>
        /// Folder of the league the parameterless Scrape reads. CreateWatcher sets it and each
        /// watcher event overwrites it.
        /// </summary>
        private static string LEAGUEDBF;
        /// <summary>
        /// League code used by the parameterless Scrape and its events. As with LEAGUEDBF, the
        /// latest CreateWatcher call or watcher event wins.
        /// </summary>
        private static string LEAGUECODE;
        /// <summary>
        /// Full path of SCORES.DBF inside LEAGUEDBF; the parameterless Scrape derives both of its
        /// source file names from it.
        /// </summary>
        private static string SCOREFILE;
        /// <summary>
        /// One SCHEDULE row as built by a points read. Id and Lane are 1-based counters, and Lane
        /// restarts each week. Team and ScorePtr come straight from the row. BowlerId is filled in
        /// when a scored bowler of that team is matched, and matchno comes from the per-code team
        /// tables.
        /// </summary>
        public class Scheduleitem
        {
            public int Id { get; set; }
            public int Lane { get; set; }
            public int Team { get; set; }
            public int Week { get; set; }
            public int? BowlerId { get; set; }
            public int? ScorePtr { get; set; }
            public int matchno { get; set; }
        }

        /// <summary>
        /// Two-sided match record: the left and right bowler by id, name and membership, with up to
        /// three nullable game scores and points for each side, tied to an event by Eventguid.
        /// </summary>
        public class EliminationRound
        {
            public Guid Eventguid { get; set; }
            public int LeftLane { get; set; }
            public int Round { get; set; }
            public int Matchid { get; set; }
            public int LeftBowlerId { get; set; }
            public string LeftBowler { get; set; }
            public string LeftBowlerMembership { get; set; }
            public int RightBowlerId { get; set; }
            public string RightBowler { get; set; }
            public string RightBowlerMembership { get; set; }
            public int? LeftGame1 { get; set; }
            public int? LeftGame2 { get; set; }
            public int? LeftGame3 { get; set; }
            public int? RightGame1 { get; set; }
            public int? RightGame2 { get; set; }
            public int? RightGame3 { get; set; }
            public double? LeftPoints1 { get; set; }
            public double? LeftPoints2 { get; set; }
            public double? LeftPoints3 { get; set; }
            public double? RightPoints1 { get; set; }
            public double? RightPoints2 { get; set; }
            public double? RightPoints3 { get; set; }
        }

        /// <summary>
        /// Resolves MASTERDBF; the static entry points call Setup themselves, so no instance is
        /// needed before using them.
        /// </summary>
        public Integrator()
        {
            Setup();
        }

        // setup is required to dynamically determine the comscore path
        private static void Setup()
        {
            // The first folder wins, and the second is tried only when the first is missing. If
            // neither exists, MASTERDBF is left on the second path and only an error is logged, so
            // later file copies fail on that path.
            MASTERDBF = "P:\\bowldbf\\";
            if (!Directory.Exists(MASTERDBF))
            {
                MASTERDBF = "P:\\comscore\\bowldbf\\";
            }
            if (!Directory.Exists(MASTERDBF))
            {
                DataService.Logger.Error("Unable to find comscore or a P drive. No Integration is available.");
            }
        }

        /// <summary>
        /// trigger since comscore uses file locks to report a new game w8 
        /// </summary>
        private static void WATCHER_Changed(object sender, FileSystemEventArgs e)
        {
            
            // Restarting the timer on every change debounces the burst of lock writes. The read
            // runs 10 seconds after the last change, not once for each change, for the league
            // whose folder changed.
            FileSystemWatcher watcher = (FileSystemWatcher)sender;
            // The filter is always "scores." plus the code, so stripping that prefix recovers the
            // code: a filter of scores.ABCD gives ABCD.
            LEAGUECODE = watcher.Filter.Substring("scores.".Length);
            // The watcher's Path is the league folder, so the pending timed read now points at the
            // league that just changed. A change in another league before the timer fires moves
            // the read to that league instead.
            LEAGUEDBF = watcher.Path;
            SCOREFILE = LEAGUEDBF + "\\SCORES.DBF";
            // Stopping before setting the interval and starting again makes the ten seconds count
            // from this event.
            TIMER.Stop();
            TIMER.Interval = 10000;
            TIMER.Start();
            // Raised on every change event, unlike the read, which waits for the timer.
            if (OnWatcherTriggered != null)
            {
                OnWatcherTriggered(LEAGUECODE);
            }
        }
        /// <summary>
        /// create a watcher
        /// </summary>
        /// <param name="code">4 char league code</param>
        /// <returns></returns>
        public static bool CreateWatcher(string code)
        {
            // Refreshes MASTERDBF so the league folder is built from the current root.
            Setup();
            LEAGUECODE = code;
            LEAGUEDBF = string.Format("{0}\\{1}", MASTERDBF, code);
            // Only changes to the file named scores.<code> in the league folder raise events.
            // Setting Path to a folder that does not exist throws here, so a missing league
            // surfaces as an exception rather than a false return.
            FileSystemWatcher WATCHER = new FileSystemWatcher() { Filter = "scores." + code, Path = LEAGUEDBF };
            SCOREFILE = LEAGUEDBF + "\\SCORES.DBF";
            WATCHER.Changed += WATCHER_Changed;
            // Each call replaces the shared timer; the one made earlier is stopped and released.
            TIMER.Dispose();
            // The new timer is not started here; it first runs when a change event starts it.
            // AutoReset is left at its default of on, which is why each Scrape switches the timer
            // off again after it fires.
            TIMER = new System.Timers.Timer() { Interval = 10000 };
            TIMER.Elapsed += TIMER_Elapsed;
            // The list holds a reference to every watcher created, and nothing in this class
            // removes or disables one.
            WATCHERS.Add(WATCHER);
            // Events start only after the handler and the new timer are in place.
            WATCHER.EnableRaisingEvents = true;
            if (OnWatcherStarted != null)
            {
                OnWatcherStarted(LEAGUECODE);
            }
            // Returns true whenever no exception was thrown; there is no false path.
            return true;
        }

        private static List<FileSystemWatcher> WATCHERS = new List<FileSystemWatcher>();
        /// <summary>
        /// Placeholder timer with no Elapsed handler until the first CreateWatcher replaces it.
        /// Scrape's Enabled, Stop and Start calls work on it either way.
        /// </summary>
        private static System.Timers.Timer TIMER = new System.Timers.Timer() { Interval = 10000 };
        /// <summary>
        /// Hook this to the found scores event
        /// </summary>
        public static event OnScrapeStatedHandler OnScrapeStarted;
        /// <summary>
        /// Every event hands subscribers the league code that the read or watcher concerns.
        /// </summary>
        public delegate void OnScrapeStatedHandler(string code);
        public static event OnScrapeErrorHandler OnScrapeError;
        /// <summary>
        /// Both Scrape overloads catch every exception from the copy and read and report it only
        /// through this event. With no subscriber, the failure goes unreported.
        /// </summary>
        public delegate void OnScrapeErrorHandler(string message, Exception exception, string code);
        /// <summary>
        /// Hook this to the found scores event
        /// </summary>
        public static event OnScrapeCompletedHandler OnScrapeCompleted;
        public delegate void OnScrapeCompletedHandler(string code);
        /// <summary>
        /// Hook this to the found scores event
        /// </summary>
        public static event OnWatcherStartedHandler OnWatcherStarted;
        public delegate void OnWatcherStartedHandler(string code);
        /// <summary>
        /// Hook this to the found scores event
        /// </summary>
        public static event OnWatcherTriggeredHandler OnWatcherTriggered;
        public delegate void OnWatcherTriggeredHandler(string code);
        /// <summary>
        /// Set for the duration of a read. The parameterless Scrape defers while it is set, and the
        /// coded overload sets it without checking it.
        /// </summary>
        private static bool scrapeLocked = false;
        /// <summary>
        /// hook this up to both the timer elapsed event and watcher event
        /// </summary>
        public static void Scrape()
        {
            try
            {
                // A read is already running, so the timer is restarted and this call retries once
                // the interval passes.
                if (scrapeLocked)
                {
                    TIMER.Stop();
                    TIMER.Start();
                    return;
                }
                if (OnScrapeStarted != null)
                {
                    OnScrapeStarted(LEAGUECODE);
                }
                // Disabling the timer stops its automatic repeat. It runs again only after a later
                // change event, or a deferred call above, restarts it.
                scrapeLocked = true;
                TIMER.Enabled = false;
                List<GameViewModel> scorechanges = new List<GameViewModel>();

                // first, upload the comscore bowlers table, and key on the primary ID
                File.Copy(SCOREFILE.ToLower().Replace(".dbf", "." + LEAGUECODE), SCOREFILE, true);

                // The scoring system names its files with the league code as extension, but the
                // Jet dBASE driver needs .dbf names. So for code ABCD, scores.ABCD is copied onto
                // scores.dbf and bowlers.ABCD onto bowlers.dbf in the same folder, overwriting the
                // previous copies on each read.
                File.Copy(SCOREFILE.ToLower().Replace(".dbf", "." + LEAGUECODE).Replace("scores", "bowlers"), SCOREFILE.ToLower().Replace("scores", "bowlers"), true);
                // With the dBASE III extended property, the data source is a folder and each .dbf
                // file in it is a table. That is why the copies above must come first.
                using (OleDbConnection dbf = new OleDbConnection(string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"dBASE III\"", LEAGUEDBF)))
                {
                    dbf.Open();

                    // load comscore bowlers table and assign a primary key
                    // this is the only table format that will work with
                    OleDbDataAdapter adapter = new OleDbDataAdapter(new OleDbCommand("SELECT * FROM BOWLERS", dbf));
                    DataTable bowlerTable = new DataTable();
                    adapter.Fill(bowlerTable);
                    // Rows are numbered from 0 in file order. Score rows refer to bowlers by
                    // 1-based position, so BOWLER 1 is the row numbered 0.
                    bowlerTable.Columns.Add("id");
                    int id = 0;
                    foreach (System.Data.DataRow bowler in bowlerTable.Rows)
                    {
                        bowler["id"] = id++;
                    }
                    OleDbCommand comscore = dbf.CreateCommand();
                    comscore.CommandText = "SELECT * FROM SCORES";
                    // Bowlers and their games are loaded once per read; the loop below edits these
                    // objects and saves them together at the end.
                    var bowlerGamesList = DataService.GetBowlerGamesInCode(LEAGUECODE);
                    var sqlreader = comscore.ExecuteReader();
                    while (sqlreader.Read())
                    {
                        // get the scratch score
                        var teamid = sqlreader["TEAM"].Int();
                        var wk = sqlreader["WEEK"].Int();
                        var score1 = sqlreader["SCORE1"].IntN();
                        var score2 = sqlreader["SCORE2"].IntN();
                        var score3 = sqlreader["SCORE3"].IntN();
                        var bowlerNumber = sqlreader["BOWLER"].Int();
                        // match the source to the destination
                        // essentially, foreach comscore player who has a score
                        // match the player by membership id and store the score
                        if (bowlerNumber >= 1 && teamid >= 1)
                        {
                            // A BOWLER number beyond the table's row count throws here. The catch
                            // below then reports it, and nothing from this read is saved.
                            var bowler = bowlerTable.Rows[bowlerNumber - 1];

                            // ADDRESS3 carries the data store's BowlerId, which is the value
                            // PushMatchedBowler writes there. Bowlers missing from this code's
                            // list are ignored, and two entries with the same BowlerId make
                            // SingleOrDefault throw, ending the read.
                            var squadbowler = bowlerGamesList.SingleOrDefault(x => x.BowlerId == bowler["ADDRESS3"].Int());
                            if (squadbowler != null)
                            {
                                // A row holds three games, numbered from the week as the
                                // points read numbers them.
                                var firstgame = (wk - (squadbowler.SquadFirstRound - 1)) + (wk - squadbowler.SquadFirstRound);
                                // Check & update 1st, 2nd & 3rd game scores
                                foreach (var column in new[] { score1, score2, score3 })
                                {
                                    // With SquadFirstRound 3 and week 4, the first game is (4 - 2)
                                    // + (4 - 3) = 3, so SCORE1 to SCORE3 go to games 3, 4 and 5.
                                    // An empty score is skipped but still advances the game
                                    // number, which keeps SCORE3 on the third game.
                                    if (column != null)
                                    {
                                        // Scores for game numbers the bowler has no game for are
                                        // dropped.
                                        var g = squadbowler.Games.SingleOrDefault(x => x.GameNo == firstgame);
                                        if (g != null)
                                        {
                                            // Only a changed scratch score is queued for saving,
                                            // so an unchanged re-read writes nothing.
                                            if (g.Scratch != column)
                                            {
                                                scorechanges.Add(g);
                                                g.Scratch = column;
                                            }
                                        }
                                    }
                                    firstgame++;
                                }
                            }
                        }
                    }
                    // Called even when nothing changed, in which case the list is empty.
                    DataService.SaveScores(scorechanges);

                    dbf.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure ends the read at once. The flag reset and publish below still run
                // because they sit outside the try.
                if (OnScrapeError != null)
                {
                    OnScrapeError(ex.Message, ex, LEAGUECODE);
                }
            }
            scrapeLocked = false;
            // Standings for every objective are rebuilt from the data store and posted after each
            // read, whether or not it succeeded. An exception from here on is not caught by this
            // method.
            SprintEventPublishModel model = new SprintEventPublishModel() { Objectives = new List<ObjectiveResultsViewModel>(), Slug = DataService.Settings.Slug, StartDate = DataService.Settings.StartDate, Title = DataService.Settings.Title, UniqueIdentifier = DataService.Settings.EventId };
            foreach (var o in DataService.GetObjectives())
            {
                model.Objectives.Add(DataService.GetObjectiveStandings(o.Id));
            }
            // The post's return value is not used, so OnScrapeCompleted is raised straight after
            // the call.
            TenpinResultsWebAPI.PostAsync(model, "SprintData/PostSprintData");
            if (OnScrapeCompleted != null)
            {
                OnScrapeCompleted(LEAGUECODE);
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the read runs off the
        /// caller's thread and uses the static league fields as they stand when it fires.
        /// </summary>
        private static void TIMER_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Scrape();
        }

        /// <summary>
        /// Schedules from points reads, keyed by league code. Each points read replaces its own
        /// code's list and leaves entries for other codes in place.
        /// </summary>
        public static Dictionary<string, List<Scheduleitem>> Schedules { get; set; }

        public static void Scrape(string code, bool isPoints)
        {
            if (Schedules == null)
            {
                Schedules = new Dictionary<string, List<Scheduleitem>>();
            }
            // The list is stored before it is filled, so the dictionary sees rows as they are
            // added. A read that fails midway leaves a partial or empty schedule under the code.
            List<Scheduleitem> schedule = new List<Scheduleitem>();
            if (isPoints)
            {
                Schedules[code] = schedule;
            }
            try
            {
                Setup();
                if (OnScrapeStarted != null)
                {
                    OnScrapeStarted(code);
                }
                // Sets the read flag without testing it, so this read always goes ahead and any
                // timed read arriving meanwhile defers.
                scrapeLocked = true;
                // Disabling the shared timer also drops any timed read still counting down for a
                // watched league; it resumes only on the next change event.
                TIMER.Enabled = false;
                List<GameViewModel> scorechanges = new List<GameViewModel>();

                // The three code-named files are copied to the .dbf names that the Jet dBASE
                // driver reads as the tables SCORES, BOWLERS and SCHEDULE.
                File.Copy(Path.Combine(MASTERDBF, code, "scores." + code), Path.Combine(MASTERDBF, code, "scores.dbf"), true);
                File.Copy(Path.Combine(MASTERDBF, code, "bowlers." + code), Path.Combine(MASTERDBF, code, "bowlers.dbf"), true);
                File.Copy(Path.Combine(MASTERDBF, code, "schedule." + code), Path.Combine(MASTERDBF, code, "schedule.dbf"), true);
                using (OleDbConnection dbf = new OleDbConnection(string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"dBASE III\"", Path.Combine(MASTERDBF, code))))
                {
                    dbf.Open();

                    OleDbDataAdapter adapter = new OleDbDataAdapter(new OleDbCommand("SELECT * FROM BOWLERS", dbf));
                    DataTable bowlerTable = new DataTable();
                    adapter.Fill(bowlerTable);
                    bowlerTable.Columns.Add("id");
                    int id = 0;
                    foreach (System.Data.DataRow bowler in bowlerTable.Rows)
                    {
                        bowler["id"] = id++;
                    }
                    DataTable scheduleTable = new DataTable();
                    // The adapter is reused with a new command on the same open connection.
                    adapter.SelectCommand = new OleDbCommand() { CommandText = "SELECT * FROM SCHEDULE", Connection = dbf };
                    adapter.Fill(scheduleTable);
                    scheduleTable.Columns.Add("id");
                    // The lane column holds the row's position within its week, counting from 0.
                    scheduleTable.Columns.Add("lane");
                    id = 0;
                    int lanecounter = 0;
                    int weekcounter = 0;
                    foreach (DataRow game in scheduleTable.Rows)
                    {
                        // Lane counting restarts at each new week number, so weeks 1, 1, 1, 1, 2,
                        // 2 give lane columns 0, 1, 2, 3, 0, 1. A row with no week keeps counting
                        // in the current week.
                        int? weeknum = game["week"].IntN();
                        if (weeknum != null)
                        {
                            if (weeknum != weekcounter)
                            {
                                lanecounter = 0;
                                weekcounter = weeknum.Value;
                            }
                        }
                        // Like Lane, the Id stored on the schedule item is read after this
                        // increment, so it is 1-based while the column is 0-based.
                        game["id"] = id++;
                        game["lane"] = lanecounter++;
                        // matchno stays 0 unless the code is one of the three handled below and
                        // the team number appears in that code's table.
                        int matchno = 0;
                        // In each of these tables every match number goes to exactly two teams;
                        // here, for example, teams 1 and 8 share 8. Across the three codes, each
                        // of the numbers 1 to 14 is used once.
                        if (code == "$M4")
                        {
                            switch (game["TEAM"].Int())
                            {
                                case 1:
                                    matchno = 8;
                                    break;
                                case 2:
                                    matchno = 10;
                                    break;
                                case 3:
                                    matchno = 11;
                                    break;
                                case 4:
                                    matchno = 9;
                                    break;
                                case 5:
                                    matchno = 9;
                                    break;
                                case 6:
                                    matchno = 11;
                                    break;
                                case 7:
                                    matchno = 10;
                                    break;
                                case 8:
                                    matchno = 8;
                                    break;
                                case 9:
                                    matchno = 1;
                                    break;
                                case 10:
                                    matchno = 3;
                                    break;
                                case 11:
                                    matchno = 4;
                                    break;
                                case 12:
                                    matchno = 2;
                                    break;
                                case 13:
                                    matchno = 2;
                                    break;
                                case 14:
                                    matchno = 4;
                                    break;
                                case 15:
                                    matchno = 3;
                                    break;
                                case 16:
                                    matchno = 1;
                                    break;
                                default:
                                    break;
                            }
                        }
                        if (code == "$M5")
                        {
                            switch (game["TEAM"].Int())
                            {
                                case 1:
                                    matchno = 12;
                                    break;
                                case 2:
                                    matchno = 12;
                                    break;
                                case 3:
                                    matchno = 13;
                                    break;
                                case 4:
                                    matchno = 13;
                                    break;
                                case 5:
                                    matchno = 5;
                                    break;
                                case 6:
                                    matchno = 5;
                                    break;
                                case 7:
                                    matchno = 6;
                                    break;
                                case 8:
                                    matchno = 6;
                                    break;
                                default:
                                    break;
                            }
                        }
                        if (code == "$M6")
                        {
                            switch (game["TEAM"].Int())
                            {
                                case 1:
                                    matchno = 7;
                                    break;
                                case 2:
                                    matchno = 7;
                                    break;
                                case 3:
                                    matchno = 14;
                                    break;
                                case 4:
                                    matchno = 14;
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Lane is read after the increment, so it holds the value one above the
                        // one written to the row's "lane" column. A schedule row with no week
                        // belongs to the week being counted.
                        schedule.Add(new Scheduleitem() { Id = id, Lane = lanecounter, ScorePtr = game["SCOREPTR"].IntN(), Team = game["TEAM"].Int(), Week = weeknum ?? weekcounter, matchno = matchno });
                    }

                    // connect comscore and get score, week and membership number
                    OleDbCommand comscore = dbf.CreateCommand();
                    comscore.CommandText = "SELECT * FROM SCORES";
                    var bowlerGamesList = DataService.GetBowlerGamesInCode(code);
                    var sqlreader = comscore.ExecuteReader();
                    while (sqlreader.Read())
                    {
                        // Unlike the parameterless read, this one skips rows with no WEEK or TEAM
                        // before converting them.
                        if (sqlreader["WEEK"].IntN() != null)
                        {
                            if (sqlreader["TEAM"].IntN() != null)
                            {
                                // get the scratch score
                                var teamid = sqlreader["TEAM"].Int();
                                var wk = sqlreader["WEEK"].Int();
                                var score1 = sqlreader["SCORE1"].IntN();
                                var score2 = sqlreader["SCORE2"].IntN();
                                var score3 = sqlreader["SCORE3"].IntN();
                                var bowlerNumber = sqlreader["BOWLER"].Int();
                                // match the source to the destination
                                // essentially, foreach comscore player who has a score
                                // match the player by membership id and store the score
                                if (bowlerNumber >= 1 && teamid >= 1)
                                {
                                    // Same 1-based lookup as the parameterless read; a number past
                                    // the last bowler throws and ends the read.
                                    var bowler = bowlerTable.Rows[bowlerNumber - 1];

                                    var squadbowler = bowlerGamesList.SingleOrDefault(x => x.BowlerId == bowler["ADDRESS3"].Int());
                                    if (squadbowler != null)
                                    {
                                        // The opponent's scores stay null unless this is a points
                                        // read that finds exactly one opponent row.
                                        int? oppscore1 = null, oppscore2 = null, oppscore3 = null;
                                        Scheduleitem matchteam = null, matchlane = null;
                                        if (isPoints)
                                        {
                                            // Single throws when the week has no schedule row, or
                                            // more than one, for this team, and that ends the
                                            // whole read.
                                            matchteam = schedule.Single(x => x.Week == wk && x.Team == teamid);
                                            // Records on the schedule which data-store bowler
                                            // played for this team that week.
                                            matchteam.BowlerId = bowler["ADDRESS3"].Int();
                                            // Lanes pair off 1 with 2, 3 with 4 and so on: an odd
                                            // Lane pairs with the next one and an even Lane with
                                            // the previous one. So lane 3 faces lane 4, and lane 4
                                            // faces lane 3.
                                            int otherTeamLane = matchteam.Lane % 2 > 0 ? matchteam.Lane + 1 : matchteam.Lane - 1;
                                            matchlane = schedule.Single(x => x.Week == wk && x.Lane == otherTeamLane);
                                            OleDbCommand oppComscore = dbf.CreateCommand();
                                            // Week and team are integers, so formatting them into
                                            // the query yields plain numbers.
                                            oppComscore.CommandText = string.Format("SELECT * FROM SCORES WHERE WEEK = {0} AND TEAM = {1}", wk, matchlane.Team);
                                            OleDbDataAdapter oppadp = new OleDbDataAdapter(oppComscore);
                                            DataTable matchedbowlers = new DataTable();
                                            oppadp.Fill(matchedbowlers);
                                            // Zero or several rows for the opponent team leave all
                                            // three opponent scores null.
                                            if (matchedbowlers.Rows.Count == 1)
                                            {
                                                oppscore1 = matchedbowlers.Rows[0]["SCORE1"].IntN();
                                                oppscore2 = matchedbowlers.Rows[0]["SCORE2"].IntN();
                                                oppscore3 = matchedbowlers.Rows[0]["SCORE3"].IntN();
                                            }
                                        }
                                        var start_round = squadbowler.SquadFirstRound;
                                        var firstgame = (wk - (start_round - 1)) + (wk - start_round);

                                        // Check & update 1st, 2nd & 3rd game scores
                                        if (score1 != null)
                                        {
                                            // SCORE1 to SCORE3 target firstgame, firstgame + 1 and
                                            // firstgame + 2 by explicit offset.
                                            var g = squadbowler.Games.SingleOrDefault(x => x.GameNo == firstgame);
                                            // The game's points are 1 for a win, .5 for a tie and 0
                                            // for a loss against the opponent's game in the same
                                            // column. They are recomputed on every read, so an
                                            // opponent's later score settles them.
                                            double points = score1 > oppscore1 ? 1 : score1 == oppscore1 ? .5 : 0;
                                            // A null opponent score makes both comparisons false.
                                            // So 210 against 190 scores 1, 200 against 200 scores
                                            // .5, and 180 against a missing score scores 0.
                                            if (g != null)
                                            {
                                                // Outside points mode only a scratch change counts.
                                                // Because the opponent scores are null there, a game
                                                // whose scratch changes also has its points set to
                                                // 0.
                                                if (g.Scratch != score1 || (isPoints && g.Points != points))
                                                {
                                                    scorechanges.Add(g);
                                                    g.Scratch = score1;
                                                    g.Points = points;
                                                }
                                            }
                                        }
                                        if (score2 != null)
                                        {
                                            var g = squadbowler.Games.SingleOrDefault(x => x.GameNo == firstgame + 1);
                                            double points = score2 > oppscore2 ? 1 : score2 == oppscore2 ? .5 : 0;
                                            if (g != null)
                                            {
                                                if (g.Scratch != score2 || (isPoints && g.Points != points))
                                                {
                                                    scorechanges.Add(g);
                                                    g.Scratch = score2;
                                                    g.Points = points;
                                                }
                                            }
                                        }
                                        if (score3 != null)
                                        {
                                            var g = squadbowler.Games.SingleOrDefault(x => x.GameNo == firstgame + 2);
                                            double points = score3 > oppscore3 ? 1 : score3 == oppscore3 ? .5 : 0;
                                            if (g != null)
                                            {
                                                if (g.Scratch != score3 || (isPoints && g.Points != points))
                                                {
                                                    scorechanges.Add(g);
                                                    g.Scratch = score3;
                                                    g.Points = points;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    DataService.SaveScores(scorechanges);
                    dbf.Close();
                }
            }
            catch (Exception ex)
            {
                if (OnScrapeError != null)
                {
                    OnScrapeError(ex.Message, ex, code);
                }
            }
            scrapeLocked = false;
            // Standings are posted after every coded read as well, including failed ones.
            SprintEventPublishModel model = new SprintEventPublishModel() { Objectives = new List<ObjectiveResultsViewModel>(), Slug = DataService.Settings.Slug, StartDate = DataService.Settings.StartDate, Title = DataService.Settings.Title, UniqueIdentifier = DataService.Settings.EventId };
            foreach (var o in DataService.GetObjectives())
            {
                model.Objectives.Add(DataService.GetObjectiveStandings(o.Id));
            }
            TenpinResultsWebAPI.PostAsync(model, "SprintData/PostSprintData");
            if (OnScrapeCompleted != null)
            {
                OnScrapeCompleted(code);
            }
        }
        /// <summary>
        /// inject a full squad registration into a live comscore system
        /// </summary>
        /// <param name="squadid"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool CreateSquad(int squadid, string target)
        {
            // Refreshes MASTERDBF before checking for the root folder; if the root is missing, the
            // method logs and returns false.
            Setup();
            if (!Directory.Exists(MASTERDBF))
            {
                DataService.Logger.Error("Unable to find comscore or a P drive. No Integration is available, so no creating squads!");
                return false;
            }
            var squad = DataService.GetSquad(squadid);
            // The league folder is named by target; a missing folder returns false without
            // logging.
            string dir = string.Format("{0}\\{1}", MASTERDBF, target);
            if (!Directory.Exists(dir))
                return false;
            // Copies the native files to .dbf names so the Jet driver can open them. The updates
            // below change only these copies until they are copied back.
            File.Copy(dir + "\\bowlers." + target, dir + "\\bowlers.dbf", true);
            File.Copy(dir + "\\teams." + target, dir + "\\teams.dbf", true);
            if (Directory.Exists(dir))
            {
                using (OleDbConnection dbf = new OleDbConnection(string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"dBASE III\"", dir)))
                {
                    dbf.Open();
                    // Bowlers are written in ComscoreId order, one UPDATE each.
                    foreach (var bowler in DataService.GetBowlersInSquad(squadid).OrderBy(x => x.ComscoreId))
                    {
                        PushMatchedBowler(bowler, dbf);
                    }
                    // if you dont want to copy the bowlerids via back to comscore
                    // just copy up to here
                    try
                    {
                        // Copying the .dbf files back over the code-named originals makes the
                        // changes visible under the native names. If this fails, only the .dbf
                        // copies hold the changes and false is returned.
                        File.Copy(dir + "\\bowlers.dbf", dir + "\\bowlers." + target, true);
                        File.Copy(dir + "\\teams.dbf", dir + "\\teams." + target, true);
                    }
                    catch (Exception ex)
                    {
                        Logging.LogToEventLog(ex, "Failed to rename league files back to comscore native naming");
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Same as the overload above, except the league folder is named by the squad's
        /// ComscoreCode.
        /// </summary>
        public static bool CreateSquad(int squadid)
        {
            Setup();
            if (!Directory.Exists(MASTERDBF))
            {
                DataService.Logger.Error("Unable to find comscore or a P drive. No Integration is available, so no creating squads!");
                return false;
            }
            string comscoreCode = DataService.GetSquad(squadid).ComscoreCode;
            string dir = string.Format("{0}\\{1}", MASTERDBF, comscoreCode);
            if (!Directory.Exists(dir))
                return false;
            File.Copy(dir + "\\bowlers." + comscoreCode, dir + "\\bowlers.dbf", true);
            File.Copy(dir + "\\teams." + comscoreCode, dir + "\\teams.dbf", true);
            if (Directory.Exists(dir))
            {
                using (OleDbConnection dbf = new OleDbConnection(string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"dBASE III\"", dir)))
                {
                    dbf.Open();
                    foreach (var bowler in DataService.GetBowlersInSquad(squadid).OrderBy(x => x.ComscoreId))
                    {
                        PushMatchedBowler(bowler, dbf);
                    }
                    // if you dont want to copy the bowlerids via back to comscore
                    // just copy up to here
                    try
                    {
                        File.Copy(dir + "\\bowlers.dbf", dir + "\\bowlers." + comscoreCode, true);
                        File.Copy(dir + "\\teams.dbf", dir + "\\teams." + comscoreCode, true);
                    }
                    catch (Exception ex)
                    {
                        Logging.LogToEventLog(ex, "Failed to rename league files back to comscore native naming");
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// update either comscore or our own registration data with a bowler
        /// </summary>
        internal static void PushMatchedBowler(BowlerSquadViewModel bowler, OleDbConnection dbf)
        {
            // A null bowler writes nothing.
            if (bowler == null) { return; }

            // AVERAGE and CARRYAVE both get the bowler's Average when it is above 0; otherwise
            // they get 192 for a female bowler and 200 for anyone else. CARRYGAMES is fixed at 99,
            // and JOINDATE is today's date as dd/MM/yy.
            OleDbCommand insert = dbf.CreateCommand();
            // Targets the BOWLERS row whose PHONE is the gender letter followed by ComscoreId, for
            // example F12 for a female bowler with ComscoreId 12; if no row matches, nothing
            // changes and no error is raised. Text values have single quotes doubled for the SQL
            // literal, and COMMON takes at most the first five characters of the first name.
            // ADDRESS3 receives the BowlerId that both Scrape overloads match on, and a null
            // Surname or Firstname throws before the command runs.
            insert.CommandText = string.Format("UPDATE BOWLERS SET SURNAME = '{0}', CHRISTIAN = '{1}', COMMON = '{2}', JOINDATE = '{3}', SEX = '{5}', CARRYGAMES = {6}, AVERAGE = {7}, CARRYAVE={7}, ADDRESS3 = {8} WHERE PHONE = '{9}'",
                bowler.Surname.Replace("'", "''"),
                bowler.Firstname.Replace("'", "''"),
                bowler.Firstname.Substring(0, bowler.Firstname.Length > 5 ? 5 : bowler.Firstname.Length).Replace("'", "''"),
                DateTime.Today.ToString("dd/MM/yy"),
                bowler.ComscoreId.ToString().PadLeft(4),
                bowler.Gender == Gender.Male ? "M" : bowler.Gender == Gender.Female ? "F" : "X",
                99,
                bowler.Average > 0 && bowler.Average != null ? bowler.Average : (bowler.Gender == Gender.Female ? 192 : 200),
                bowler.BowlerId,
                (bowler.Gender == Gender.Male ? "M" : bowler.Gender == Gender.Female ? "F" : "X") + bowler.ComscoreId);
            insert.ExecuteNonQuery();
        }

        /// <summary>
        /// update either comscore or our own registration data with a bowler
        /// </summary>
        private static void PushEntryBowler(BowlerSquadViewModel bowler, OleDbConnection dbf)
        {
            // A null bowler writes nothing.
            if (bowler == null) { return; }
            OleDbCommand insert = dbf.CreateCommand();
            // Adds a new BOWLERS row in which TEAM is the ComscoreId right-aligned to four
            // characters (12 becomes two spaces then 12) and PHONE holds the BowlerId. The name,
            // date, gender and average rules match PushMatchedBowler.
            insert.CommandText = string.Format("INSERT INTO BOWLERS(SURNAME, CHRISTIAN, COMMON, JOINDATE, TEAM, SEX, CARRYGAMES, AVERAGE, PHONE) VALUES('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', {6}, {7},'{8}')",
                bowler.Surname.Replace("'", "''"),
                bowler.Firstname.Replace("'", "''"),
                bowler.Firstname.Substring(0, bowler.Firstname.Length > 5 ? 5 : bowler.Firstname.Length).Replace("'", "''"),
                DateTime.Today.ToString("dd/MM/yy"),
                bowler.ComscoreId.ToString().PadLeft(4),
                bowler.Gender == Gender.Male ? "M" : bowler.Gender == Gender.Female ? "F" : "X",
                99,
                bowler.Average > 0 && bowler.Average != null ? bowler.Average : (bowler.Gender == Gender.Female ? 192 : 200),
                bowler.BowlerId);
            insert.ExecuteNonQuery();
            OleDbCommand team = dbf.CreateCommand();
            // Renames the TEAMS row titled with the bare ComscoreId to the bowler's first name and
            // surname, with quotes doubled.
            team.CommandText = string.Format("UPDATE TEAMS SET TITLE = '{0} {1}' WHERE TITLE = '{2}'",
                bowler.Firstname == null ? null : bowler.Firstname.Replace("'", "''"),
                bowler.Surname == null ? null : bowler.Surname.Replace("'", "''"),
                bowler.ComscoreId);
            team.ExecuteNonQuery();
        }
    }
}
