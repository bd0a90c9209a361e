/*
 * Keeps one bowling event per SQL Server Compact .sdf file under the common application data
 * folder, and reads and writes it through a LINQ to SQL context. Every method shares the one
 * static context, db. OpenFile, OpenEvent or the file constructor sets it, and so does the first
 * SaveConfig, which creates a new file; most list readers return empty collections while it is
 * null. CheckDbStructure brings each file up to the mapped schema before use, and new files are
 * seeded with lane draws from a packaged XML resource. Save methods upsert view models into rows,
 * submit, then raise static events; standings, match cards and matchplay bonuses are worked out
 * from games and the squad and objective links.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Data.Linq.Mapping;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml;

using Simpler.Tenpin.Sprint.Data;
using Simpler.Tenpin.Sprint.Transports;
using Simpler.Tenpin.Sprint.ViewModels;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Integration.Generic;

using Squad = Simpler.Tenpin.Sprint.Data.Squad;
using SquadObjective = Simpler.Tenpin.Sprint.Data.SquadObjective;


namespace Simpler.Tenpin.Sprint
{
	internal class DataService
	{
		#region Application wide events

		/// <summary>
		/// These events are static, so a subscriber hears changes made through any caller until it
		/// unsubscribes. The save methods below raise several of them after SubmitChanges and pass
		/// the id of the row that changed.
		/// </summary>
		public delegate void RoundAnalysisCompletedHandler(int round);
		public static event RoundAnalysisCompletedHandler OnRoundAnalysisCompleted;

		public delegate void RoundAnalysisStartedHandler(int round);
		public static event RoundAnalysisStartedHandler OnRoundAnalysisStarted;

		public delegate void SquadDetailsUpdatedHandler(int squadId);
		public static event SquadDetailsUpdatedHandler OnSquadDetailsUpdated;

		public delegate void ObjectiveDetailsUpdatedHandler(int objectiveId);
		public static event ObjectiveDetailsUpdatedHandler OnObjectiveDetailsUpdated;

		public delegate void BowlerDetailsUpdatedHandler(int bowlerId);
		public static event BowlerDetailsUpdatedHandler OnBowlerDetailsUpdated;

		public delegate void ScoresAddedHandler(ScoresAddedEventArgs args);
		public static event ScoresAddedHandler OnScoresAdded;

		public delegate void SquadScoresCompletedHandler(int squadId);
		public static event SquadScoresCompletedHandler OnSquadScoresCompleted;

		public delegate void ObjectiveScoresChangedHandler(int objectiveId);
		public static event ObjectiveScoresChangedHandler OnObjectiveScoresChanged;

		public delegate void ObjectiveScoresCompletedHandler(int objectiveId);
		public static event ObjectiveScoresCompletedHandler OnObjectiveScoresCompleted;

		public delegate void SquadMembersChangedHandler(int squadId);
		public static event SquadMembersChangedHandler OnSquadMembersChanged;

		public delegate void ObjectiveMembersChangedHandler(int objectiveId);
		public static event ObjectiveMembersChangedHandler OnObjectiveMembersChanged;

		#endregion

		/// <summary>
		/// This is the single context every static method uses. It stays null until a file is
		/// opened or created, and reassigning it switches all later calls to the new file.
		/// </summary>
		private static SprintDataDataContext db;
		/// <summary>
		/// The path ends with a backslash so a file name can be appended directly, as
		/// CreateNewDatafile does.
		/// </summary>
		public static readonly string DBPATH = string.Format("{0}\\Simpler Tenpin\\Sprint\\", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
		/// <summary>
		/// Only OpenFile sets this.
		/// </summary>
		public static string FILENAME;
		private static BackgroundWorker RoundAnalyser = new BackgroundWorker();
		private static SqlCeConnection dataConnection;
		private static ConfigurationViewModel settings;

		private static DateTime LastUpdated { get; set; }

		internal static ApplicationLogger Logger { get; set; }

		/// <summary>
		/// Runs once before first use of the class. It sets up the logger and makes sure the data
		/// folder exists, so later file creation never fails for a missing directory.
		/// </summary>
		static DataService()
		{
			// Set up the logger
			Version assVersion = Assembly.GetExecutingAssembly().GetName().Version;
			// The version label drops a zero build number. For example, version 2.3.0 logs as
			// "2.3" and 2.3.4 logs as "2.3.4".
			Logger = new ApplicationLogger("Sprint", string.Format("{0}.{1}{2}", assVersion.Major, assVersion.Minor,
						(assVersion.Build > 0 ? string.Concat(".", assVersion.Build) : string.Empty)));

			RoundAnalyser = new BackgroundWorker();

			// Take care of path functions
			Logger.Information("PATH: " + DBPATH);
			// Directory.CreateDirectory also creates any missing parent folders, so the whole
			// Simpler Tenpin\Sprint path appears in one call.
			if (!Directory.Exists(DBPATH))
			{
				Logger.Information("Creating Sprint Data directory");
				Directory.CreateDirectory(DBPATH);
				Logger.Information("Directory created");
			}
		}

		public DataService()
		{
			Logger.Information("Sprint DataService Running with no file parameter");
		}

		/// <summary>
		/// Although this is an instance constructor, it replaces the shared static connection and
		/// context, so it changes the file every caller uses. The schema check runs before the
		/// context is built.
		/// </summary>
		public DataService(FileInfo file)
		{
			Logger.Information("Sprint DataService Running with file parameter: " + file.Name);
			dataConnection = new SqlCeConnection(string.Format("Data Source={0}", file.FullName));
			CheckDbStructure(dataConnection);
			db = new SprintDataDataContext(dataConnection);
		}

		/// <summary>
		/// Because db and dataConnection are static, this closes the event for every caller, not
		/// just this instance. Methods that check db for null then return empty results.
		/// </summary>
		public void Dispose()
		{
			if (dataConnection != null && dataConnection.State != System.Data.ConnectionState.Closed)
				dataConnection.Close();
			db = null;
		}

		/// <summary>
		/// The pattern removes runs of characters that Windows forbids in file names, plus trailing
		/// dots and any forbidden characters just before them; colons are then stripped as well.
		/// For example, "a?b." becomes "ab".
		/// </summary>
		private static string MakeValidFileName(string name)
		{
			string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
			string invalidReStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidChars);
			return Regex.Replace(name, invalidReStr, "").Replace(":", "");
		}

		/// <summary>
		/// Opens each .sdf in the data folder just long enough to read its first configuration row.
		/// Files that throw are logged and skipped, so one damaged file does not hide the rest.
		/// </summary>
		public static List<SelectableEvent> ListEvents()
		{
			Logger.Information("Call to List Sprint Events");
			List<SelectableEvent> results = new List<SelectableEvent>();
			try
			{
				var dbfs = Directory.EnumerateFiles(DBPATH, "*.sdf");
				foreach (string file in dbfs)
				{
					try
					{
						// Each file gets its own short-lived context, so the shared db is left as
						// it was.
						using (SprintDataDataContext db = new SprintDataDataContext(new SqlCeConnection(
								string.Format("Data Source={0}", file))))
						{
							var config = db.Configurations.FirstOrDefault();
							// A file with no configuration row is silently left out of the list.
							if (config == null)
								continue;
							results.Add(new SelectableEvent
							{
								Title = config.Title,
								File = new FileInfo(file),
								Start = config.StartDate
							});
						}
					}
					catch (Exception dbe)
					{
						// The exception is logged as information only and the loop goes on to the
						// next file.
						Logger.Information(dbe.Message + "\nBad DBF file: " + file);
						continue;
					}
				}
				Logger.Information(results.Count + " sprint events found");

				// Now we need to put them in Start Date order with 
				// undated ones first - they are probably templates.
				return results.OrderBy(x => x.Start.HasValue).ThenBy(x => x.Start).ThenBy(x => x.Title).ToList();
			}
			catch(Exception e)
			{
				// If enumerating the folder itself fails, whatever was collected so far is
				// returned unsorted.
				Logging.LogToEventLog(e, "List Sprint Events failure: " + e.Message);
				return results;
			}
		}

		/// <summary>
		/// Brings a file's schema in line with the LINQ to SQL mapping. A missing table is created
		/// with every non-association member, and a table that exists gets any missing columns
		/// added with ALTER TABLE. Columns are only ever added, never removed or changed. The
		/// connection is opened here and closed at the end.
		/// </summary>
		private static void CheckDbStructure(SqlCeConnection conn)
		{
			conn.Open();
			using (SqlCeCommand command = conn.CreateCommand())
			{
				// This context has an empty connection string and never queries; it is only used
				// to read the mapping metadata.
				using (SprintDataDataContext ctx = new SprintDataDataContext(string.Empty))
				{
					foreach (MetaTable table in ctx.Mapping.GetTables())
					{
						command.CommandText = string.Format("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '{0}'", table.TableName);
						int result = (int)command.ExecuteScalar();
						StringBuilder builder = new StringBuilder();
						// A count of zero in INFORMATION_SCHEMA means the table is absent, so it
						// is built from the mapped names and DbType strings.
						if (result < 1)
						{
							builder.AppendFormat("CREATE TABLE {0}", table.TableName);
							builder.AppendLine("(");
							int first = 0;
							foreach (MetaDataMember member in table.RowType.DataMembers)
							{
								if (member.IsAssociation)
									continue;
								// The first column gets no leading comma and each later one gets
								// ",\n", which gives a valid column list. For example, two members
								// give "(\nA int\n,B nvarchar(50))".
								builder.AppendFormat("{0}\n{1} {2}", first++ == 0 ? string.Empty : ",", member.MappedName, member.DbType);
							}
							builder.AppendLine(")");
							command.CommandText = builder.ToString();
							command.ExecuteNonQuery();
						}
						else
						{
							// The table already exists, so each mapped column is checked one by
							// one and added if absent.
							foreach (MetaDataMember member in table.RowType.DataMembers)
							{
								if (member.IsAssociation)
									continue;
								command.CommandText = string.Format("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '{0}' AND COLUMN_NAME = '{1}'", table.TableName, member.MappedName);
								if ((int)command.ExecuteScalar() < 1)
								{
									command.CommandText = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2}", table.TableName, member.MappedName, member.DbType);
									command.ExecuteNonQuery();
								}
							}
						}
					}
				}
			}
			// The connection is left closed. The context that later uses it opens it again as it
			// needs.
			conn.Close();
		}

		/// <summary>
		/// The value is loaded on first read and then cached. If it is first read while db is null,
		/// it caches the default config from GetConfig, and nothing in this class clears it when a
		/// file is opened later.
		/// </summary>
		public static ConfigurationViewModel Settings
		{
			get
			{
				if (settings == null)
					settings = GetConfig();
				return settings;
			}
		}


		/// <summary>
		/// The shared context is built on its own connection, while the schema check uses a second
		/// connection that is disposed right away. Both point at the same file.
		/// </summary>
		public static void OpenFile(string filename)
		{
			// Check it is a valid file
			db = new SprintDataDataContext(new SqlCeConnection(
					string.Format("Data Source={0}", filename)));
			// The context is created before the schema check, but it does not query until a later
			// call, so the file is already upgraded by then.
			using (SqlCeConnection conn = new SqlCeConnection(string.Format("Data Source={0}", filename)))
				CheckDbStructure(conn);
			FILENAME = filename;
		}

		/// <summary>
		/// Copies an event's setup into a new file: configuration, objectives, squads and
		/// progression rules. Everything is read from the source file first, because
		/// CreateNewDatafile switches db to the new file. Bowlers and games are not copied, and the
		/// new file gets the default lane draws.
		/// </summary>
		public static void CloneFile(string filename)
		{
			OpenFile(filename);

			List<SquadViewModel> squads = GetSquads().ToList();
			List<ObjectivesViewModel> objectives = GetObjectives().ToList();
			List<ProgressionViewModel> rules = GetProgressionRules().ToList();
			ConfigurationViewModel config = GetConfig();
			// Change for new event!!
			config.Title = "Clone of " + config.Title;
			config.StartDate = config.StartDate.AddYears(1);
			config.EventId = Guid.NewGuid();

			// CreateNewDatafile opens the new file, which has no configuration row yet, so
			// SaveConfig inserts one carrying the new EventId.
			CreateNewDatafile(config);
			SaveConfig(config);
			// Saving gives each row the new file's id, so links and rules are moved onto them.
			List<int> oldObjectives = objectives.Select(x => x.Id).ToList();
			List<int> oldSquads = squads.Select(x => x.Id).ToList();
			// Setting Id to zero makes SaveObjective and SaveSquad insert new rows. Each save
			// writes the generated id back into the view model, so the list keeps its order with
			// new ids.
			objectives.ForEach(x => x.Id = 0);
			squads.ForEach(x => x.Id = 0);
			SaveObjectives(objectives);
			foreach (SquadViewModel squad in squads)
			{
				squad.Start = squad.Start.AddYears(1);
				// Old ids map to new ones by position. For example, if old objective ids [5, 7]
				// become [1, 2], a squad linked to 7 is relinked to objectives[1].Id, which is 2.
				squad.Objectives = squad.Objectives.Select(o => objectives[oldObjectives.IndexOf(o)].Id).ToList();
			}
			SaveSquads(squads);
			foreach (ProgressionViewModel rule in rules)
			{
				rule.Id = 0;
				// Every squad and objective a rule names must be in the lists read above.
				// Otherwise IndexOf returns -1 and the list indexer throws.
				rule.SourceObjective = rule.SourceObjective.HasValue ? objectives[oldObjectives.IndexOf(rule.SourceObjective.Value)].Id : (int?)null;
				rule.SourceSquad = rule.SourceSquad.HasValue ? squads[oldSquads.IndexOf(rule.SourceSquad.Value)].Id : (int?)null;
				rule.DestinationSquad = squads[oldSquads.IndexOf(rule.DestinationSquad)].Id;
			}
			SaveProgressions(rules);
		}

		private static FileInfo CreateNewDatafile(ConfigurationViewModel model)
		{
			// The file name is DBPATH plus the start date as yyyyMMdd, then the slug, then the
			// event GUID, joined by hyphens. The GUID keeps names distinct even when the date and
			// slug match.
			string fullname = string.Format("{3}{0}-{1}-{2}.sdf", model.StartDate.ToString("yyyyMMdd"), model.Slug, model.EventId, DBPATH);
			using (SprintDataDataContext ctx = new SprintDataDataContext(new SqlCeConnection(
					string.Format("Data Source={0}", fullname))))
			{
				ctx.CreateDatabase();
			}
			// Opening the new file makes it the shared db, and InstallLaneDraws writes through db,
			// so this order is required.
			OpenFile(fullname);
			InstallLaneDraws();
			return new FileInfo(fullname);
		}

		private static void InstallLaneDraws()
		{
			// Seeds the current db with the lane draws in the DefaultDraws.xml content resource.
			// Each child of the document's first node becomes a LaneDrawMeta. Its Round children
			// add LaneDrawDetail rows, and its Calculation child sets the calculation text. A
			// missing attribute or an unknown AutoFemale or Gender value throws.
			var stream = Application.GetContentStream(new Uri("/DefaultDraws.xml", UriKind.RelativeOrAbsolute));
			XmlDocument doc = new XmlDocument();
			doc.Load(stream.Stream);
			// Every draw node needs Description, Name and Teams. Every Round needs AutoFemale and
			// Number, and every lane under it needs Gender, Lane, Left and Right.
			foreach (XmlNode node in doc.FirstChild.ChildNodes)
			{
				var meta = new LaneDrawMeta
				{
					Description = node.Attributes["Description"].Value,
					Name = node.Attributes["Name"].Value,
					Teams = Convert.ToInt32(node.Attributes["Teams"].Value)
				};
				db.LaneDrawMetas.InsertOnSubmit(meta);
				foreach (XmlNode subNode in node.ChildNodes)
				{
					var subName = subNode.Name;
					if (subName == "Round")
					{
						string auto = subNode.Attributes["AutoFemale"].Value;
						// An empty value or "NONE", in any case, means no extra female lanes. LEFT
						// and RIGHT shift the extra lane by two lanes to either side.
						bool hasAuto = (auto.ToUpper() == "NONE") ? false : !string.IsNullOrEmpty(auto);
						int autoLane = 0;
						if (hasAuto)
						{
							switch (auto.ToUpper())
							{
								case "LEFT":
									autoLane = -2;
									break;
								case "RIGHT":
									autoLane = 2;
									break;
								default:
									throw new ApplicationException("Unknown value in AutoFemale field during xml processing of DefaultDraws");
							}
						}


						foreach (XmlNode lane in subNode.ChildNodes)
						{
							meta.LaneDrawDetails.Add(new LaneDrawDetail
							{
								RoundNumber = Convert.ToInt32(subNode.Attributes["Number"].Value),
								Gender = ConvertGender(lane.Attributes["Gender"].Value),
								LeftLane = Convert.ToInt32(lane.Attributes["Lane"].Value),
								LeftTeam = Convert.ToInt32(lane.Attributes["Left"].Value),
								RightTeam = Convert.ToInt32(lane.Attributes["Right"].Value)
							});
							// With AutoFemale set, each lane also gets a female copy two lanes
							// over. For example, lane 5 with LEFT adds a female row on lane 3 for
							// the same teams.
							if (hasAuto)
							{
								meta.LaneDrawDetails.Add(new LaneDrawDetail
								{
									RoundNumber = Convert.ToInt32(subNode.Attributes["Number"].Value),
									Gender = (int)Gender.Female,
									LeftLane = Convert.ToInt32(lane.Attributes["Lane"].Value) + autoLane,
									LeftTeam = Convert.ToInt32(lane.Attributes["Left"].Value),
									RightTeam = Convert.ToInt32(lane.Attributes["Right"].Value)
								});
							}
						}
					}
					// Calculation text is what later makes CreateGames use the odds-and-evens
					// routine instead of these detail rows.
					if (subName == "Calculation")
						meta.Calculation = subNode.InnerText;

					// Changes are submitted after every child node, not once per draw.
					db.SubmitChanges();
				}
			}
		}

		/// <summary>
		/// Maps the draw file's M, F and X codes, in any case, to the Gender values stored in the
		/// database. Any other code throws.
		/// </summary>
		private static int ConvertGender(string gender)
		{
			switch (gender.ToUpper())
			{
				case "M":
					return (int)Gender.Male;
				case "F":
					return (int)Gender.Female;
				case "X":
					return (int)Gender.Both;

				default:
					throw new ApplicationException("Unknown value in Gender field during xml processing of Default Draws. What is " + gender + "?");
			}
		}

		/// <summary>
		/// Does the same as the file constructor, without making an instance: it replaces the
		/// shared connection and context after upgrading the schema.
		/// </summary>
		public static void OpenEvent(FileInfo file)
		{
			dataConnection = new SqlCeConnection(string.Format("Data Source={0}", file.FullName));
			CheckDbStructure(dataConnection);
			db = new SprintDataDataContext(dataConnection);
		}

		public static ConfigurationViewModel GetConfig()
		{
			// With no file open, a default config is returned for today's date with a fresh GUID,
			// so a new event can be filled in before anything is saved.
			if (db == null) // We need to create it quickly
				return new ConfigurationViewModel { StartDate = DateTime.Today, EventId = Guid.NewGuid() };

			// First throws if the file has no configuration row.
			return db.Configurations.First().ToTransport();
		}

		/// <summary>
		/// The first save for a new event creates and opens a file named from this config's date,
		/// slug and id. Later saves update the first configuration row.
		/// </summary>
		public static void SaveConfig(ConfigurationViewModel cfg)
		{
			if (db == null)	// Ok we're first save!
				OpenEvent(CreateNewDatafile(cfg));

			var conf = db.Configurations.FirstOrDefault();
			if (conf == null)
			{
				// EventGuid is set only when the row is inserted, so a later change to EventId is
				// not saved.
				conf = new Configuration { EventGuid = cfg.EventId };
				db.Configurations.InsertOnSubmit(conf);
			}

			conf.Title = cfg.Title;
			conf.Venue = cfg.Venue;
			conf.StartDate = cfg.StartDate;
			conf.Slug = cfg.Slug;
			db.SubmitChanges();
		}

		/// <summary>
		/// Single throws if the squad does not exist. Each bowler's view gets only that bowler's
		/// games in this squad.
		/// </summary>
		public static ObservableCollection<BowlerSquadGamesViewModel> GetBowlerGamesInSquad(int squadId)
		{
			var result = new ObservableCollection<BowlerSquadGamesViewModel>();
			IQueryable<BowlerSquad> bws = db.BowlerSquads.Where(x => x.SquadId == squadId);
			var squad = db.Squads.Single(x => x.SquadId == squadId);
			foreach (BowlerSquad bowler in bws)
				result.Add(bowler.ToTransport(db.Games.Where(x => x.BowlerId == bowler.BowlerId && x.SquadId == bowler.SquadId)));

			// Every game view is marked with the squad's matchplay flag, and a null flag counts as
			// false.
			result.AsParallel().ForAll(x => x.Games.AsParallel().ForAll(y => y.IsMatchplay = squad.IsMatchplay ?? false));

			return result;
		}

		/// <summary>
		/// Despite its name, the parameter is matched against ComscoreCode, so one code can gather
		/// bowlers from several squads.
		/// </summary>
		public static ObservableCollection<BowlerSquadGamesViewModel> GetBowlerGamesInCode(string squadId)
		{
			var result = new ObservableCollection<BowlerSquadGamesViewModel>();
			
			foreach (Squad squad in db.Squads.Where(x => x.ComscoreCode == squadId))
			{
				foreach (BowlerSquad bowler in db.BowlerSquads.Where(x => x.SquadId == squad.SquadId))
				{
					if (bowler.Games.Count < 1) // Automatically create games for bowlers that haven't any
					{
						// The squad's GameCount is passed; if it is below one, CreateDefaultGames
						// falls back to reading the same count again. The inserts are submitted
						// before the games are queried.
						CreateDefaultGames(bowler.Bowler.BowlerId, bowler.SquadId, squad.GameCount);
						db.SubmitChanges();
					}
					result.Add(bowler.ToTransport(db.Games.Where(x => x.BowlerId == bowler.BowlerId && x.SquadId == bowler.SquadId)));
				}
				result.AsParallel().ForAll(x => x.Games.AsParallel().ForAll(y => y.IsMatchplay = squad.IsMatchplay ?? false));
			}
			return result;
		}

		/// <summary>
		/// Returns one card per game row in the squad, labelled "Firstname Surname (entering
		/// average)"; a game with no lane shows lane 0.
		/// </summary>
		public static ObservableCollection<GameCardViewModel> GetSquadCards(int squadId)
		{
			var result = new ObservableCollection<GameCardViewModel>();
			foreach (Game game in db.Games.Where(x=>x.SquadId == squadId))
			{
				result.Add(new GameCardViewModel
				{
					Bowler = string.Format("{0} {1} ({2})", game.Bowler.Firstname, game.Bowler.Surname, game.Bowler.EnteringAverage),
					GameNo = game.GameNumber,
					Lane = game.Lane ?? 0
				});
			}
			return result;
		}

		/// <summary>
		/// Builds a card per game in the squad. If the squad is fed by a progression rule from an
		/// objective, each card also carries the bowler's qualifying statistics from that
		/// objective's standings.
		/// </summary>
		public static ObservableCollection<MatchCardViewModel> GetSquadMatchCards(int squadId)
		{
			var result = new ObservableCollection<MatchCardViewModel>(); 
			var games = db.Games.Where(x => x.SquadId == squadId);
			// SingleOrDefault throws if more than one rule leads into this squad.
			var prog = db.ProgressionRules.SingleOrDefault(x => x.ToSquad == squadId);
			var bowlerStatistics = new ConcurrentDictionary<int, MatchCardViewModel>();

			if (prog != null && prog.FromObjective != null)
			{
				var results = GetObjectiveStandings(prog.FromObjective.Value);
				// For each bowler in this squad, get the scores and fill in the results
				results.Bowlers.AsParallel().ForAll(
					b =>
					{
						// Each standing is handled in parallel, so results go into a
						// ConcurrentDictionary keyed by bowler id instead of a shared list.
						var matchCard = new MatchCardViewModel();
						
						// First the qualification scores
						var sb = new StringBuilder();
						// Scratch scores are joined in game order with two spaces; trimming drops
						// the leading ones. For example, 180, 200 and 195 give "180  200  195".
						b.Games.OrderBy(x => x.GameNo).ToList().ForEach(x => sb.Append("  " + x.Scratch));
						matchCard.QualScores = sb.ToString().Trim();

						// Now the qualification summary
						matchCard.QualSumm = string.Format("{0:n1} Avg - {1} pins to Rank {2}",
							b.ActualAverage, b.Scratch, b.Rank);

						// Now over/under stats
						int over = b.Games.Count(x => x.Scratch > b.Average);
						// The percentage is over divided by the games bowled. Example: 3 of 6 games
						// over average gives 50.0%.
						matchCard.OverUnder = string.Format("{0} over, {1} under = {2:n1}%", over, b.Games.Count(x => x.Scratch < b.Average), (over / (double)b.Games.Count(x => x.Scratch > 0)) * 100d);

						// Now best block
						int bestLane = 0, bestLaneGames = 0, bestLaneCount = 0;
						// The best block is the lane with the highest scratch total; on a tie the
						// first lane found is kept. For example, 200 and 210 on lane 3 give "410/2
						// on Lane 3, Averaging 205.0".
						foreach (int lane in b.Games.Select(x => x.Lane).Distinct())
						{
							int? laneScore = b.Games.Where(x => x.Lane == lane).Sum(x => x.Scratch);
							if (laneScore > bestLaneGames)
							{
								bestLane = lane;
								bestLaneGames = laneScore.Value;
								bestLaneCount = b.Games.Count(x => x.Lane == bestLane);
							}
						}
						// If no lane total is above zero, bestLaneCount stays 0 and the double
						// division 0/0 shows as NaN.
						matchCard.BestBlock = string.Format("{0}/{1} on Lane {2}, Averaging {3:n1}", bestLaneGames, bestLaneCount, bestLane, ((double)bestLaneGames/(double)bestLaneCount));

						// A standing's id seeds the entry, and a repeat id replaces it with the
						// newest card.
						bowlerStatistics.AddOrUpdate(b.BowlerId,
														 matchCard, // Seed
														 (a, c) => c = matchCard); // Update
					});
			}

			foreach (Game game in games)
			{
				var ret = new MatchCardViewModel
				{
					Bowler = string.Format("{0} {1} ({2})", game.Bowler.Firstname, game.Bowler.Surname, game.Bowler.EnteringAverage),
					GameNo = game.GameNumber,
					Lane = game.Lane ?? 0
				};

				MatchCardViewModel sections;
				bowlerStatistics.TryGetValue(game.BowlerId, out sections);
				// Bowlers without a standing, or any card when there is no feeding objective, keep
				// the statistics fields blank.
				if (sections != null)
				{
					ret.BestBlock = sections.BestBlock;
					ret.QualSumm = sections.QualSumm;
					ret.QualScores = sections.QualScores;
					ret.OverUnder = sections.OverUnder;
				}
				result.Add(ret);
			}
			return result;
		}

		/// <summary>
		/// Id 0 stands for no squad chosen and gives an empty list without touching db.
		/// </summary>
		public static ObservableCollection<BowlerSquadViewModel> GetBowlersInSquad(int squadId)
		{
			if (squadId == 0)
				return new ObservableCollection<BowlerSquadViewModel>();
			return db.BowlerSquads.Where(x=>x.SquadId == squadId).ToTransportList();
		}

		/// <summary>
		/// Like the other list readers below, this returns an empty collection instead of throwing
		/// when no file is open.
		/// </summary>
		public static ObservableCollection<BowlerViewModel> GetBowlers()
		{
			if (db == null)
				return new ObservableCollection<BowlerViewModel>();
			return db.Bowlers.ToTransportList();
		}

		public static ObservableCollection<ProgressionViewModel> GetProgressionRules()
		{
			if (db == null)
				return new ObservableCollection<ProgressionViewModel>();
			return db.ProgressionRules.ToTransportList();
		}

		public static ObservableCollection<LaneDrawViewModel> GetLaneDraws()
		{
			if (db == null)
				return new ObservableCollection<LaneDrawViewModel>();
			return db.LaneDrawMetas.ToTransportList();
		}


		public static ObservableCollection<ObjectivesViewModel> GetObjectives()
		{
			if (db == null)
				return new ObservableCollection<ObjectivesViewModel>();
			return db.Objectives.ToTransportList();
		}

		/// <summary>
		/// Single throws if the id is not found; unlike the list readers, this needs db to be open.
		/// </summary>
		public static ObjectivesViewModel GetObjective(int id)
		{
			return db.Objectives.Single(x => x.ObjectiveId == id).ToTransport();
		}

		/// <summary>
		/// Upserts by Id: an Id of zero or one not found inserts a new row.
		/// </summary>
		public static void SaveObjective(ObjectivesViewModel obj)
		{
			var dbObj = db.Objectives.SingleOrDefault(x => x.ObjectiveId == obj.Id);
			if (dbObj == null)
			{
				dbObj = new Data.Objective();
				db.Objectives.InsertOnSubmit(dbObj);
			}

			dbObj.IsPointsBased = obj.IsPointBased;
			dbObj.Title = obj.Title;
			dbObj.AppearanceCount = obj.AppearanceCount;
			dbObj.HcpThreshold = obj.HcpThreshold;
			dbObj.HcpPercent = obj.HcpPercent;
			dbObj.IsGenderSplit = obj.IsGendered;
			dbObj.IsHandicap = obj.IsHcp;
			dbObj.IsMatchplay = obj.IsMatchplay;

			db.SubmitChanges();
			// The generated id is written back into the view model, which CloneFile depends on to
			// remap links.
			obj.Id = dbObj.ObjectiveId;

			if (OnObjectiveDetailsUpdated != null)
				OnObjectiveDetailsUpdated(dbObj.ObjectiveId);
		}

		public static void SaveObjectives(List<ObjectivesViewModel> objs)
		{
			foreach (ObjectivesViewModel obj in objs)
				SaveObjective(obj);
		}


		/// <summary>
		/// An unknown id is ignored without error.
		/// </summary>
		public static void DeleteProgression(ProgressionViewModel obj)
		{
			var dbObj = db.ProgressionRules.SingleOrDefault(x => x.RuleId == obj.Id);
			if (dbObj == null)
				return;

			db.ProgressionRules.DeleteOnSubmit(dbObj);
			db.SubmitChanges();
		}

		/// <summary>
		/// Upserts a rule by Id. No event is raised, so views showing rules must refresh
		/// themselves.
		/// </summary>
		public static void SaveProgression(ProgressionViewModel obj)
		{
			var dbObj = db.ProgressionRules.SingleOrDefault(x => x.RuleId == obj.Id);
			if (dbObj == null)
			{
				dbObj = new Data.ProgressionRule();
				db.ProgressionRules.InsertOnSubmit(dbObj);
			}

			dbObj.FromSquad = obj.SourceSquad;
			dbObj.FromObjective = obj.SourceObjective;
			dbObj.ToSquad = obj.DestinationSquad;
			dbObj.Number = obj.Number;
			dbObj.Gender = (int)obj.Gender;
			dbObj.CarryPinfall = obj.IsPinfallCarried;
			dbObj.SkipNumber = obj.SkipNumber;
			db.SubmitChanges();
		}

		public static void SaveProgressions(List<ProgressionViewModel> objs)
		{
			foreach (ProgressionViewModel obj in objs)
				SaveProgression(obj);
		}

		public static ObservableCollection<SquadViewModel> GetSquads()
		{
			if (db == null)
				return new ObservableCollection<SquadViewModel>();
			if (db.Squads.Count() <= 0)
				return new ObservableCollection<SquadViewModel>();
			return db.Squads.OrderBy(x=>x.StartDate).ToList().ToTransportList();
		}

		public static SquadViewModel GetSquad(int id)
		{
			return db.Squads.Single(x => x.SquadId == id).ToTransport();
		}

		/// <summary>
		/// Upserts a squad and brings its objective links in line with obj.Objectives, then writes
		/// back the id and raises OnSquadDetailsUpdated.
		/// </summary>
		public static void SaveSquad(SquadViewModel obj)
		{
			var dbObj = db.Squads.SingleOrDefault(x => x.SquadId == obj.Id);
			if (dbObj == null)
			{
				dbObj = new Data.Squad();
				db.Squads.InsertOnSubmit(dbObj);
			}

			dbObj.IsPointsBased = obj.IsPointBased;
			dbObj.FirstRound = obj.FirstRound;
			dbObj.ComscoreCode = obj.ComscoreCode;
			dbObj.BlockSize = obj.BlockSize;
			dbObj.Title = obj.Title;
			dbObj.ShortCode = obj.Code;
			dbObj.StartDate = obj.Start;
			dbObj.GameCount = obj.GameCount;
			dbObj.LeftLane = obj.LeftLane;
			dbObj.RightLane = obj.RightLane;
			dbObj.MaxBowlers = obj.MaxBowlers;
			dbObj.IsMatchplay = obj.IsMatchplay;
			// A LaneDrawId of zero or less leaves the stored draw unchanged, so this save cannot
			// clear a draw.
			if (obj.LaneDrawId > 0)
				dbObj.LaneDrawId = obj.LaneDrawId;

			// Do the objectives
			foreach (int o in obj.Objectives)
				if (dbObj.SquadObjectives.Count(x=>x.ObjectiveId==o) < 1)
					dbObj.SquadObjectives.Add(new SquadObjective{ObjectiveId = o, SquadId = dbObj.SquadId});
			// Links whose objective is no longer in the view model are removed in the same submit
			// that adds new ones.
			db.SquadObjectives.DeleteAllOnSubmit(dbObj.SquadObjectives.Where(x=>x.SquadId==dbObj.SquadId && !obj.Objectives.Contains(x.ObjectiveId)));

			db.SubmitChanges();
			obj.Id = dbObj.SquadId;

			if (OnSquadDetailsUpdated != null)
				OnSquadDetailsUpdated(obj.Id);
		}

		public static void SaveSquads(List<SquadViewModel> objs)
		{
			foreach (SquadViewModel obj in objs)
				SaveSquad(obj);
		}

		/// <summary>
		/// Upserts a bowler, then brings their squad and objective memberships in line with the
		/// view model. Games in dropped squads are deleted, joined squads get default games, and
		/// events are raised for the bowler and for every squad and objective touched.
		/// </summary>
		public static void SaveBowler(BowlerViewModel obj)
		{
			var dbObj = db.Bowlers.SingleOrDefault(x => x.BowlerId == obj.BowlerId);
			if (dbObj == null)
			{
				dbObj = new Bowler();
				db.Bowlers.InsertOnSubmit(dbObj);
			}

			// For example, a 30-character membership is cut to 21 characters plus "..." for 24 in
			// all, and the view model is changed too.
			if (!string.IsNullOrEmpty(obj.Membership) && obj.Membership.Length > 25) // Scheme membership must be less than 25 chars
				obj.Membership = obj.Membership.Substring(0, 21) + "...";
			dbObj.Membership = obj.Membership;
			dbObj.Surname = obj.Surname;
			dbObj.Firstname = obj.Firstname;
			dbObj.EnteringAverage = obj.EnteringAvg;
			dbObj.Gender = (int)obj.Gender;
			dbObj.IsSilver = obj.IsSilver;
			dbObj.Rank = obj.Rank ?? -1;
			// This first submit gives a new bowler its generated id before the link rows below use
			// it.
			db.SubmitChanges();

			// Now get rid of removed squads
			db.Games.DeleteAllOnSubmit(db.Games.Where(x => x.BowlerId == dbObj.BowlerId && !obj.Squads.Contains(x.SquadId)));
			IQueryable<BowlerSquad> bws = db.BowlerSquads.Where(x => x.BowlerId == dbObj.BowlerId && !obj.Squads.Contains(x.SquadId));
			// The ids of squads being left are read before the delete, so their member-changed
			// events can still be raised.
			List<int> changedSquads = bws.Select(x => x.SquadId).ToList();
			db.BowlerSquads.DeleteAllOnSubmit(bws);

			foreach (int s in obj.Squads)
			{
				if (dbObj.BowlerSquads.Count(x => x.SquadId == s) < 1)
				{
					// A new squad link starts with the entering average, or 0 if none, and uses
					// the bowler's rank as the code, or 0 if none.
					dbObj.BowlerSquads.Add(new BowlerSquad
											{
												SquadId = s,
												BowlerId = dbObj.BowlerId,
												Average = dbObj.EnteringAverage ?? 0,
												BowlerCode = obj.Rank ?? 0,
											});
				}
				// Zero asks CreateDefaultGames to use the squad's own GameCount; games that
				// already exist are not duplicated.
				CreateDefaultGames(dbObj.BowlerId, s, 0);
			}

			// Now get and remove all the removed objectives
			var bowlerObjectives = db.BowlerObjectives.Where(x => x.BowlerId == obj.BowlerId && !obj.Objectives.Contains(x.ObjectiveId));
			List<int> changedObjectives = bowlerObjectives.Select(x => x.ObjectiveId).ToList();
			db.BowlerObjectives.DeleteAllOnSubmit(bowlerObjectives);
			foreach (int o in obj.Objectives)
			{
				if (dbObj.BowlerObjectives.Count(x => x.ObjectiveId == o) < 1)
				{
					dbObj.BowlerObjectives.Add(new BowlerObjective
					{
						ObjectiveId = o,
						BowlerId = dbObj.BowlerId
					});
				}
			}

			// The list gathers removed objectives, current ones and those linked to the bowler's
			// squads, so repeats are likely, and each entry raises its own event.
			changedObjectives.AddRange(obj.Objectives);
			foreach (int s in obj.Squads)
				changedObjectives.AddRange(db.SquadObjectives.Where(x => x.SquadId == s).Select(x => x.ObjectiveId));
			foreach (BowlerSquad bowler in bws)
				changedObjectives.AddRange(db.SquadObjectives.Where(x => x.SquadId == bowler.SquadId).Select(x => x.ObjectiveId));

			// Now save them all again
			foreach (BowlerSquad dBows in db.BowlerSquads.Where(x => x.BowlerId == obj.BowlerId))
				dBows.Average = obj.EnteringAvg;
			// Every squad link is reset to the entering average here, which overwrites any
			// per-squad average saved through SaveBowlerInSquad.
			db.SubmitChanges();

			if (OnBowlerDetailsUpdated != null)
				OnBowlerDetailsUpdated(dbObj.BowlerId);
			// Squads being left and squads kept both get OnSquadMembersChanged.
			changedSquads.AddRange(obj.Squads.ToList());
			foreach (int s in changedSquads)
				if (OnSquadMembersChanged != null)
					OnSquadMembersChanged(s);
			foreach (int o in changedObjectives)
				if (OnObjectiveMembersChanged != null)
					OnObjectiveMembersChanged(o);
		}				

		/// <summary>
		/// Deletes the bowler's games and link in this squad, then notifies the squad and every
		/// objective linked to it.
		/// </summary>
		public static void RemoveBowlerFromSquad(int bowlerId, int squadId)
		{
			db.Games.DeleteAllOnSubmit(db.Games.Where(x=>x.BowlerId==bowlerId && x.SquadId == squadId));
			db.BowlerSquads.DeleteAllOnSubmit(db.BowlerSquads.Where(x=>x.BowlerId==bowlerId && x.SquadId==squadId));
			db.SubmitChanges();
			if (OnSquadMembersChanged != null)
				OnSquadMembersChanged(squadId);
			if (OnObjectiveMembersChanged != null)
				db.SquadObjectives.Where(x=>x.SquadId==squadId).ToList().ForEach(x=>OnObjectiveMembersChanged(x.ObjectiveId));
		}

		public static void SaveBowlers(IEnumerable<BowlerViewModel> objs)
		{
			foreach (BowlerViewModel obj in objs)
				SaveBowler(obj);
		}

		public static void SaveBowlersInSquad(IEnumerable<BowlerSquadViewModel> objs, bool skipGames)
		{
			foreach (BowlerSquadViewModel obj in objs)
				SaveBowlerInSquad(obj, skipGames);
		}

		/// <summary>
		/// Upserts the bowler-squad link by the pair of ids. A null average or bonus per game is
		/// stored as 0.
		/// </summary>
		public static void SaveBowlerInSquad(BowlerSquadViewModel obj, bool skipGame)
		{
			var dbObj = db.BowlerSquads.SingleOrDefault(x => x.BowlerId == obj.BowlerId  && x.SquadId == obj.SquadId);
			if (dbObj == null)
			{
				dbObj = new BowlerSquad { BowlerId = obj.BowlerId, SquadId = obj.SquadId };
				db.BowlerSquads.InsertOnSubmit(dbObj);
			}
			dbObj.BowlerCode = obj.ComscoreId;
			dbObj.CarryinScratch = obj.CarryScratch;
			dbObj.CarryinHandicap = obj.CarryHandicap;
			dbObj.CarryinGames = obj.CarryGames;
			dbObj.Average = obj.Average ?? 0;
			dbObj.DrawPosition = obj.DrawNumber;
			dbObj.BonusPerGame = obj.BonusPerGame ?? 0;
			db.SubmitChanges();
			// Unless skipGame is true, missing numbered games are created from the squad's
			// GameCount and submitted in a second step.
			if (!skipGame)
			{
				var squad = GetSquad(obj.SquadId);
				CreateDefaultGames(obj.BowlerId, obj.SquadId, squad.GameCount);
				db.SubmitChanges();
			}
			if (OnSquadMembersChanged != null)
				OnSquadMembersChanged(obj.SquadId);
		}

		/// <summary>
		/// Assigns lanes to every bowler's games in a squad. With no lane draw, games get lane 0. A
		/// draw with calculation text uses the odds-and-evens routine, and any other draw places
		/// each bowler by its detail rows.
		/// </summary>
		public static void CreateGames(int squadId)
		{
			var squad = db.Squads.Single(x => x.SquadId == squadId);
			db.SubmitChanges();

			var draw = squad.LaneDraw;
			if (draw == null)
			{
				foreach (BowlerSquad bowler in db.BowlerSquads.Where(x => x.SquadId == squadId))
				{
					CreateDefaultGames(bowler.BowlerId, squadId, squad.GameCount);
					db.SubmitChanges();
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(draw.Calculation))
				{
					foreach (BowlerSquad bowler in db.BowlerSquads.Where(x => x.SquadId == squadId))
					{
						// Only draw ids 1 to 3 are handled, as one to three pairs of lanes per
						// move; any other id with calculation text assigns nothing. A missing draw
						// position counts as 1 and a missing block size as 2.
						switch (draw.LaneDrawId)
						{
							case 1:
								CreateOddsAndEvens(squad.LeftLane, squad.RightLane, squad.GameCount, 1, bowler.BowlerId, bowler.SquadId, bowler.DrawPosition ?? 1, squad.BlockSize ?? 2);
								break;
							case 2:
								CreateOddsAndEvens(squad.LeftLane, squad.RightLane, squad.GameCount, 2, bowler.BowlerId, bowler.SquadId, bowler.DrawPosition ?? 1, squad.BlockSize ?? 2);
								break;
							case 3:
								CreateOddsAndEvens(squad.LeftLane, squad.RightLane, squad.GameCount, 3, bowler.BowlerId, bowler.SquadId, bowler.DrawPosition ?? 1, squad.BlockSize ?? 2);
								break;
						}
					}
					db.SubmitChanges();
				}
				else
				{
					// Detail lanes are offsets from the squad's left lane. For example, with squad
					// left lane 11 and detail lane 3, the left team goes to lane 13 and the right
					// team to 14.
					foreach (LaneDrawDetail drawline in draw.LaneDrawDetails.OrderBy(x => x.RoundNumber))
					{
						foreach (BowlerSquad bowler in db.BowlerSquads.Where( x=>(x.Bowler.Gender == drawline.Gender || drawline.Gender == (int)Gender.Both) && x.DrawPosition == drawline.LeftTeam && x.SquadId == squad.SquadId))
						{
							SetGameLane(bowler.BowlerId, squad.SquadId, drawline.RoundNumber, (drawline.LeftLane + squad.LeftLane) - 1);
							db.SubmitChanges();
						}
						foreach (BowlerSquad bowler in db.BowlerSquads.Where(x => (x.Bowler.Gender == drawline.Gender || drawline.Gender == (int)Gender.Both) && x.DrawPosition == drawline.RightTeam && x.SquadId == squad.SquadId))
						{
							SetGameLane(bowler.BowlerId, squad.SquadId, drawline.RoundNumber, drawline.LeftLane + squad.LeftLane);
							db.SubmitChanges();
						}

						db.SubmitChanges();
					}
				}
			}
		}

		/// <summary>
		/// Saves scratch scores and works out bonuses. In a squad with a lane draw that has no
		/// calculation text, a game against a scored opponent settles the win, draw or loss bonus
		/// for both players. Every game then adds the squad link's per-game bonus, and everything
		/// is submitted once at the end.
		/// </summary>
		public static void SaveGames(List<GameViewModel> objs)
		{
			foreach (var obj in objs)
			{
				Game dbObj = db.Games.SingleOrDefault(x => x.BowlerId == obj.BowlerId && x.SquadId == obj.SquadId && x.GameNumber == obj.GameNo);
				if (dbObj == null)
				{
					dbObj = new Game
								{
									BowlerId = obj.BowlerId,
									SquadId = obj.SquadId,
								};
					db.Games.InsertOnSubmit(dbObj);
				}

				// Any bonus already stored is reset here, and only the logic below sets it again.
				dbObj.ScratchScore = obj.Scratch;
				dbObj.Bonus = 0;

				// Now take care of any matchplay bonus
				Squad squad = db.Squads.Single(x => x.SquadId == obj.SquadId);
				// This branch depends only on the lane draw, not on the squad's IsMatchplay flag.
				if (squad.LaneDraw != null && string.IsNullOrEmpty(squad.LaneDraw.Calculation))
				{
					var bowler = db.Bowlers.Single(x=>x.BowlerId==obj.BowlerId);
					int? draw = db.BowlerSquads.Single(x => x.BowlerId == obj.BowlerId && x.SquadId == obj.SquadId).DrawPosition;
					// Finds the pairing for this round, for the bowler's gender, that contains the
					// bowler's draw position. The opponent is whichever team in that pairing is not
					// this bowler's.
					var ldd = db.LaneDrawDetails.SingleOrDefault(x => x.RoundNumber == obj.GameNo &&
					                                                  (draw == x.LeftTeam || draw == x.RightTeam) &&
					                                                  (x.Gender == bowler.Gender || x.Gender == (int)Gender.Both) &&
					                                                  x.LaneDrawId == squad.LaneDrawId);
					// If no detail row matches, ldd is null and reading it throws.
					int opponent = ldd.RightTeam == draw ? ldd.LeftTeam : ldd.RightTeam;
					// The opponent is the bowler in this squad with the opposing draw position and
					// the same gender. That matches draws that pair each gender separately.
					// A draw position with no such bowler (an odd number of bowlers) has no opponent.
					var oppSquad = db.BowlerSquads.SingleOrDefault(y => y.SquadId == obj.SquadId && y.DrawPosition == opponent && y.Bowler.Gender == bowler.Gender);
					var oppGame = oppSquad == null ? null : db.Games.SingleOrDefault(x => x.SquadId == obj.SquadId && x.GameNumber == ldd.RoundNumber &&
					                                            x.BowlerId == oppSquad.BowlerId);
					// A bonus is only settled once both scores are in; until then the earlier
					// saver keeps the bonus from the view model. Saving either player's score
					// settles both players' bonuses, and the opponent keeps their per-game bonus.
					if (oppGame != null && oppGame.ScratchScore > 0) // We have an opponent who has a score
					{
						// The squad's first linked objective decides between handicap and scratch
						// comparison; a squad with no objectives throws here. Both bowlers need an
						// entering average, because .Value is read.
						var objDetails = dbObj.Squad.SquadObjectives.First().Objective;

						if (objDetails.IsHandicap)
						{
							// The handicap is the standings formula. Example: threshold 220,
							// average 180, percent 80 gives floor(40*0.8) = 32, floored at zero.
							int hcpOppBowler = Math.Max(0, Convert.ToInt32(Math.Floor((objDetails.HcpThreshold - oppGame.Bowler.EnteringAverage.Value)*objDetails.HcpPercent/100d)));
							int hcpThisBowler = Math.Max(0, Convert.ToInt32(Math.Floor((objDetails.HcpThreshold - dbObj.Bowler.EnteringAverage.Value)*objDetails.HcpPercent/100d)));

							// A draw gets the configured draw bonus, or 10 if none is set, and a
							// win gets the win bonus, or 20 if none is set. For example, 190+32
							// against 200+10 is 222 against 210, so this bowler wins.
							if (hcpThisBowler + obj.Scratch == hcpOppBowler + oppGame.ScratchScore) // Matchplay draw
								oppGame.Bonus = obj.Bonus = db.Configurations.First().MatchDrawBonus ?? 10;
							else
							{
								if (hcpThisBowler + obj.Scratch > hcpOppBowler + oppGame.ScratchScore)
								{
									oppGame.Bonus = 0;
									obj.Bonus = db.Configurations.First().MatchWinBonus ?? 20;
								}
								else
								{
									obj.Bonus = 0;
									oppGame.Bonus = db.Configurations.First().MatchWinBonus ?? 20;
								}
							}
						}
						else // Scratch
						{
							if (obj.Scratch == oppGame.ScratchScore) // Scores draw					  
								oppGame.Bonus = obj.Bonus = db.Configurations.First().MatchDrawBonus ?? 10;
							else
							{
								if (obj.Scratch > oppGame.ScratchScore)
								{
									oppGame.Bonus = 0;
									obj.Bonus = db.Configurations.First().MatchWinBonus ?? 20;
								}
								else
								{
									obj.Bonus = 0;
									oppGame.Bonus = db.Configurations.First().MatchWinBonus ?? 20;
								}
							}
						}
						// The opponent's bonus is rebuilt from scratch here, so their per-game
						// bonus is added back.
						oppGame.Bonus += oppGame.BowlerSquad.BonusPerGame ?? 0;
					}
					// The view model's bonus is copied back, so the caller also sees the settled
					// value.
					dbObj.Bonus = obj.Bonus;	// In case there's no opponent
				}
				// For example, a win bonus of 20 plus a per-game bonus of 5 stores 25. This
				// assumes the game has a bowler-squad link.
				dbObj.Bonus = (dbObj.Bonus ?? 0) + (dbObj.BowlerSquad.BonusPerGame ?? 0);
			}
			db.SubmitChanges();
		}

		/// <summary>
		/// Stores scratch, bonus and points exactly as given, with no matchplay logic, submitting
		/// after each game. It then notifies every distinct objective tied to the bowlers or squads
		/// involved.
		/// </summary>
		public static void SaveScores(List<GameViewModel> objs)
		{
			List<int> oList = new List<int>();
			foreach (var obj in objs)
			{
				Game dbObj = db.Games.SingleOrDefault(x => x.BowlerId == obj.BowlerId && x.SquadId == obj.SquadId && x.GameNumber == obj.GameNo);
				if (dbObj == null)
				{
					dbObj = new Game
								{
									BowlerId = obj.BowlerId,
									SquadId = obj.SquadId,
								};
					db.Games.InsertOnSubmit(dbObj);
				}

				dbObj.ScratchScore = obj.Scratch;
				dbObj.Bonus = obj.Bonus;
				dbObj.Points = obj.Points;
				db.SubmitChanges();
				oList.AddRange(db.BowlerObjectives.Where(x => x.BowlerId == obj.BowlerId).Select(x => x.ObjectiveId).ToList());
				oList.AddRange(db.SquadObjectives.Where(x => x.SquadId == obj.SquadId).Select(x => x.ObjectiveId).ToList());
			}
			if (OnObjectiveScoresChanged != null)
				oList.Distinct().ToList().ForEach(x => OnObjectiveScoresChanged(x));
			// OnScoresAdded is raised once per distinct squad, and each call gets the same
			// arguments listing all squads and objectives.
			if (OnScoresAdded != null)
				objs.Select(x => x.SquadId).Distinct().ToList().ForEach(x => OnScoresAdded(new ScoresAddedEventArgs {ObjectiveIds = oList.Distinct().ToList(), SquadIds = objs.Select(y=>y.SquadId).Distinct().ToList()}));
		}

		/// <summary>
		/// Saves a single game as SaveScores does, but notifies objectives without removing
		/// repeats, so an objective linked to both the bowler and the squad is raised twice.
		/// </summary>
		public static void SaveGame(GameViewModel obj)
		{
			var dbObj = db.Games.SingleOrDefault(x => x.BowlerId == obj.BowlerId && x.SquadId == obj.SquadId && x.GameNumber == obj.GameNo);
			if (dbObj == null)
			{
				dbObj = new Game
				{
					BowlerId = obj.BowlerId,
					SquadId = obj.SquadId,
				};
				db.Games.InsertOnSubmit(dbObj);
			}

			dbObj.ScratchScore = obj.Scratch;
			dbObj.Bonus = obj.Bonus;
			dbObj.Points = obj.Points;
			db.SubmitChanges();

			List<int> oList = db.BowlerObjectives.Where(x => x.BowlerId == obj.BowlerId).Select(x => x.ObjectiveId).ToList();
			oList.AddRange(db.SquadObjectives.Where(x => x.SquadId == obj.SquadId).Select(x => x.ObjectiveId).ToList());
			if (OnObjectiveScoresChanged != null)
				oList.ForEach(x => OnObjectiveScoresChanged(x));
		}

		/// <summary>
		/// Queues games numbered 1 to the count for this bowler in this squad, on lane 0, skipping
		/// numbers already in the database. A count below one means the squad's own GameCount.
		/// Nothing is submitted; callers call SubmitChanges.
		/// </summary>
		private static void CreateDefaultGames(int bowler, int squad, int games)
		{
			if (games < 1)
				games = db.Squads.Single(x => x.SquadId == squad).GameCount;
			for (int i = 1; i <= games; i++ )
			{
				if (db.Games.Count(x => x.GameNumber == i && x.BowlerId == bowler && x.SquadId == squad) < 1)
					db.Games.InsertOnSubmit(new Game { GameNumber = i, Lane = 0, BowlerId = bowler, SquadId = squad });
			}
		}

		/// <summary>
		/// Moves a bowler across lanes block by block. The first block sits on the seed, taken as a
		/// lane number. Each later block moves 2 × pairs lanes, up for an even seed and down for an
		/// odd one, wrapping between left and right.
		/// </summary>
		private static void CreateOddsAndEvens(int left, int right, int games, int pairs, int bowler, int squad, int seed, int blocksize)
		{
			var offset = ((seed%2) == 0) ? pairs*2 : pairs*-2;
			int last = 0;
			for (int x = 1; x <= games; x += blocksize)
			{
				// For example, with lanes 1 to 10, one pair, seed 1 and block size 2, games 1-2
				// are on lane 1 and games 3-4 on lane 9, because -1 wraps to 10-2+1. Wrapping
				// handles only one pass beyond the range.
				var lane = (last == 0) ? seed : last + offset;

				// Check for -ve and +ve lanes, which will need to wrap around
				if (lane < left)
					lane = right - (left - lane) + 1;

				if (lane > right)
					lane = left + (lane - right) - 1;

				// Every game in the block shares the lane. The last block stops at 'games' when
				// games is not a multiple of blocksize; for example, 5 games with blocksize 2
				// gives a last block of game 5 alone.
				for (int y = x; y < x + blocksize && y <= games; y++)
				{
					SetGameLane(bowler, squad, y, lane);
				}
				last = lane;
			}
		}

		/// <summary>
		/// Puts a bowler's game on a lane. A game that already has a lane is left alone, so
		/// rerunning keeps earlier lanes and scores; a game without one (lane 0) takes this lane.
		/// </summary>
		private static void SetGameLane(int bowler, int squad, int gameNumber, int lane)
		{
			// Lane 0 counts as unassigned, the same as a null lane.
			var game = db.Games.SingleOrDefault(g => g.GameNumber == gameNumber && g.BowlerId == bowler && g.SquadId == squad);
			if (game == null)
				db.Games.InsertOnSubmit(new Game { GameNumber = gameNumber, Lane = lane, BowlerId = bowler, SquadId = squad });
			else if ((game.Lane ?? 0) == 0)
				game.Lane = lane;
		}

		/// <summary>
		/// Builds an objective's standings from two sources: bowlers in squads linked to it, one
		/// entry per squad link, and bowlers linked to it directly. It then ranks them by points or
		/// by score per game, within gender when the objective is split, and breaks tied totals on
		/// the last game.
		/// </summary>
		public static ObjectiveResultsViewModel GetObjectiveStandings(int objectiveId)
		{
			var objective = db.Objectives.Single(x => x.ObjectiveId == objectiveId);
			var ret = new ObjectiveResultsViewModel { Title = objective.Title, Id = objectiveId, Bowlers = new List<ObjectiveBowlerResultsViewModel>(), SplitGenders = objective.IsGenderSplit, IsHandicap = objective.IsHandicap };
			// A bowler in two linked squads appears once for each squad.
			foreach (BowlerSquad bowler in db.SquadObjectives.Where(x=>x.ObjectiveId == objectiveId).SelectMany(x=>x.Squad.BowlerSquads))
			{
				// The squad's average is used when above zero, otherwise the entering average, or
				// 0.
				var standing = new ObjectiveBowlerResultsViewModel { BowlerId = bowler.BowlerId, Average = bowler.Average > 0 ? bowler.Average : bowler.Bowler.EnteringAverage ?? 0, CarryIn = bowler.CarryinScratch, SquadId = bowler.SquadId ,
										SquadLabel = bowler.Squad.ShortCode, BowlerName = bowler.Bowler.Firstname + " " + bowler.Bowler.Surname,
										Gender = (Gender)(bowler.Bowler.Gender ?? 0), BonusPer = bowler.BonusPerGame, CarryGames = bowler.CarryinGames};
				int hcpThisBowler = 0;
				if (objective.IsHandicap)
				{
					// The handicap is floor((threshold - entering average) × percent / 100), with
					// negatives set to zero; a bowler with no entering average throws here.
					hcpThisBowler = Convert.ToInt32(Math.Floor((objective.HcpThreshold - bowler.Bowler.EnteringAverage.Value)*objective.HcpPercent/100d));
					hcpThisBowler = hcpThisBowler < 0 ? 0 : hcpThisBowler;
					standing.Games = bowler.Games.ToTransportList(hcpThisBowler).ToList();
					// Handicap is added once for each game with a scratch above zero, plus any
					// carried-in handicap.
					standing.Total = (standing.Games.Sum(x=>x.Bonus) ?? 0) + (standing.Games.Sum(x=>x.Scratch) ?? 0) + (hcpThisBowler * standing.Games.Count(x=>x.Scratch > 0)) + (bowler.CarryinHandicap ?? 0);
					standing.Points = standing.Games.Sum(x=>x.Points) ?? 0;
				}
				else
				{
					standing.Games = bowler.Games.ToTransportList().ToList();
					standing.Points = standing.Games.Sum(x=>x.Points);
					// Without handicap, only carried-in scratch is added. The per-game bonus also
					// counts only for games with a non-zero scratch.
					standing.Total = (bowler.CarryinScratch ?? 0) + (standing.Games.Sum(x=>x.Bonus) ?? 0) + (standing.Games.Sum(x=>x.Scratch) ?? 0) + ((standing.BonusPer ?? 0)* standing.Games.Count(x=>x.Scratch > 0));
				}
				// Games are renumbered 1, 2, 3 by squad start and then game number. This branch
				// changes only GameNo and leaves the list order as it is.
				int i = 1;
				foreach (var game in standing.Games.OrderBy(x=>x.SquadStart).ThenBy(x=>x.GameNo))
					game.GameNo = i++;
				standing.Scratch = (bowler.CarryinScratch ?? 0) + (standing.Games.Sum(x=>x.Scratch) ?? 0);
				// Carried-in games count toward the average. For example, 400 carried over 2 games
				// plus 600 over 3 games gives 1000/5 = 200.00; with no games at all this is 0/0,
				// which is NaN.
				standing.ActualAverage = Math.Round((standing.Scratch/((double)standing.Games.Count(x => x.Scratch > 0) + (bowler.CarryinGames ?? 0))), 2);
				standing.Firstname = bowler.Bowler.Firstname;
				standing.Surname = bowler.Bowler.Surname;
				standing.Membership = bowler.Bowler.Membership;

				ret.Bowlers.Add(standing);
			}

			// A directly linked bowler's entry uses the objective id as SquadId and the entering
			// average.
			foreach (var bowl in db.BowlerObjectives.Where(x=>x.ObjectiveId == objectiveId))
			{
				var bowler = bowl.Bowler;
				var standing = new ObjectiveBowlerResultsViewModel { BowlerId = bowler.BowlerId, Average = bowler.EnteringAverage ?? 0,SquadId = objectiveId, BowlerName = bowler.Firstname + " " + bowler.Surname,
										Gender = (Gender)(bowler.Gender ?? 0)};
				int hcpThisBowler = 0;
				if (objective.IsHandicap)
				{
					hcpThisBowler = Convert.ToInt32(Math.Floor((objective.HcpThreshold - bowler.EnteringAverage.Value)*objective.HcpPercent/100d));
					hcpThisBowler = hcpThisBowler < 0 ? 0 : hcpThisBowler;
					// With handicap, every game the bowler has in any squad counts.
					standing.Games = db.Games.Where(x => x.BowlerId == bowler.BowlerId).ToTransportList(hcpThisBowler).ToList();
					standing.Total = (standing.Games.Sum(x=>x.Bonus) ?? 0) + (standing.Games.Sum(x=>x.Scratch) ?? 0) + (hcpThisBowler * standing.Games.Count(x=>x.Scratch > 0)) + ((standing.BonusPer ?? 0)* standing.Games.Count(x => x.Scratch > 0));
				}
				else
				{
					// Without handicap, only the bowler's first AppearanceCount squads by start
					// date count.
					var mySquads = db.BowlerSquads.Where(x => x.BowlerId == bowler.BowlerId).OrderBy(x=>x.Squad.StartDate).ToArray();
					standing.Games = new List<GameViewModel>();
					// An index past the bowler's squad list throws and is swallowed. For example,
					// an AppearanceCount of 3 with 2 squads uses both squads' games.
					for (int i = 0; i < objective.AppearanceCount; ++i)
					{
						try
						{
							List<GameViewModel> gameList = db.Games.Where(x => x.BowlerId == bowler.BowlerId && x.SquadId == mySquads[i].SquadId).ToTransportList().ToList();
							if (gameList.Count > 0)
								standing.Games.AddRange(gameList);
						}
						catch 
						{ }
					}
					standing.Points = standing.Games.Sum(x=>x.Points);
					standing.Total = (standing.Games.Sum(x=>x.Bonus) ?? 0) + (standing.Games.Sum(x=>x.Scratch) ?? 0) + ((standing.BonusPer ?? 0) * standing.Games.Count(x=>x.Scratch > 0));
				}
				int j = 1;
				foreach (var game in standing.Games.OrderBy(x=>x.SquadStart).ThenBy(x=>x.GameNo))
					game.GameNo = j++;
				// Unlike the squad branch, this list is re-sorted, so Last() later gives the
				// highest renumbered game.
				standing.Games = standing.Games.OrderBy(x => x.GameNo).ToList();
				standing.Scratch = standing.Games.Sum(x => x.Scratch) ?? 0;
				// No carried-in figures are used here, and the average covers only games with a
				// positive scratch.
				standing.ActualAverage = Math.Round(standing.Scratch/(double)standing.Games.Count(x => x.Scratch > 0), 2);
				standing.Firstname = bowler.Firstname;
				standing.Surname = bowler.Surname;
				standing.Membership = bowler.Membership;
				ret.Bowlers.Add(standing);
			}

			// Rank is one plus the number of others ahead. When both totals are positive, ahead
			// means a higher total per counted game. For example, 1000 over 4 games (250) ranks
			// above 1200 over 6 (200); otherwise raw totals are compared.
			foreach (var standing in ret.Bowlers)
			{
				if (objective.IsPointsBased == true)
					standing.Rank = ret.Bowlers.Count(x => x.Points > standing.Points && (x.Gender == standing.Gender || !objective.IsGenderSplit)) + 1;
				else
					standing.Rank = ret.Bowlers.Count(x => ((standing.Total > 0 && x.Total > 0) ? ((double)x.Total/((x.CarryGames ?? 0) + x.Games.Count(y=>y.Scratch > 0))) > ((double)standing.Total/((standing.CarryGames ?? 0) + standing.Games.Count(z=>z.Scratch>0))) : x.Total > standing.Total) && 
																	 (x.Gender == standing.Gender || !objective.IsGenderSplit)) + 1;
			}
			// Flags entries that share a rank with at least one other in the same gender group, or
			// across everyone if not split.
			foreach (var standing in ret.Bowlers)
			{
				standing.IsRankEqual = ret.Bowlers.Count(x => x.Rank == standing.Rank && (x.Gender == standing.Gender || !objective.IsGenderSplit)) > 1;
			}
			// Tied entries move down one place for each entry with the same total whose last
			// listed game scratch is higher. For example, two tied at 3 with last games 210 and
			// 190 leave the 190 bowler at 4. Bowlers without games keep their rank.
			foreach(var standing in ret.Bowlers.Where(x => x.IsRankEqual && x.Games.Count>0))
			{
				if (objective.IsGenderSplit)
					standing.Rank += ret.Bowlers.Count(x => x.Total == standing.Total && x.Gender == standing.Gender && x.Games.Count> 0 && x.Games.Last().Scratch > standing.Games.Last().Scratch);
				else
					standing.Rank += ret.Bowlers.Count(x => x.Total == standing.Total && x.Games.Count > 0 && x.Games.Last().Scratch > standing.Games.Last().Scratch);
			}

			return ret;
		}

		/// <summary>
		/// Removes the bowler's games, links and row in one submit; no events are raised.
		/// </summary>
		internal static void DeleteBowler(int bowlerId)
		{
			db.Games.DeleteAllOnSubmit(db.Games.Where(x=>x.BowlerId == bowlerId));
			db.BowlerSquads.DeleteAllOnSubmit(db.BowlerSquads.Where(x=>x.BowlerId==bowlerId));
			db.BowlerObjectives.DeleteAllOnSubmit(db.BowlerObjectives.Where(x=>x.BowlerId == bowlerId));
			db.Bowlers.DeleteAllOnSubmit(db.Bowlers.Where(x=>x.BowlerId == bowlerId));
			db.SubmitChanges();
		}

		/// <summary>
		/// Single throws if the objective is missing. Squad links and rules fed from it are removed
		/// too.
		/// </summary>
		internal static void DeleteObjective(int objectiveId)
		{
			db.Objectives.DeleteOnSubmit(db.Objectives.Single(x=>x.ObjectiveId == objectiveId));
			db.SquadObjectives.DeleteAllOnSubmit(db.SquadObjectives.Where(x=>x.ObjectiveId == objectiveId));
			db.ProgressionRules.DeleteAllOnSubmit(db.ProgressionRules.Where(x => x.FromObjective == objectiveId));
			db.SubmitChanges();
		}

		/// <summary>
		/// Removes the squad with its objective links, bowler links, rules in or out, and games,
		/// all in one submit.
		/// </summary>
		internal static void DeleteSquad(int squadId)
		{
			db.SquadObjectives.DeleteAllOnSubmit(db.SquadObjectives.Where(x=>x.SquadId == squadId));
			db.BowlerSquads.DeleteAllOnSubmit(db.BowlerSquads.Where(x=>x.SquadId==squadId));
			db.ProgressionRules.DeleteAllOnSubmit(db.ProgressionRules.Where(x => x.ToSquad == squadId || x.FromSquad == squadId));
			db.Squads.DeleteOnSubmit(db.Squads.Single(x=>x.SquadId==squadId));
			db.Games.DeleteAllOnSubmit(db.Games.Where(x=>x.SquadId == squadId));
			db.SubmitChanges();
		}
	}
}
