using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Reflection;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Sprint.Data;
using Simpler.Tenpin.Sprint.ViewModels;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Windows.Resources
{
	/// <summary>
	/// Mono has no PresentationCore, yet it reads every assembly attribute of Sprint.exe (among them
	/// WPF's content-file attribute for DefaultDraws.xml) when the tests first use its internals.
	/// This type answers for that attribute only; the tests never touch WPF.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AssemblyAssociatedContentFileAttribute : Attribute
	{
		public AssemblyAssociatedContentFileAttribute(string path)
		{
		}
	}
}

namespace Simpler.Tenpin.Sprint.Tests
{
	/// <summary>
	/// Each test makes a fresh event file in the program's data folder as a new event does (the
	/// data context creates the database), opens it as the splash screen does, and removes it
	/// afterwards. DataService is static, so tests run one at a time.
	/// </summary>
	public abstract class EventFileTest : IDisposable
	{
		protected string FileName;

		static EventFileTest()
		{
			AppDomain.CurrentDomain.AssemblyResolve += (s, e) => new AssemblyName(e.Name).Name == "PresentationCore" ? typeof(EventFileTest).Assembly : null;
		}

		protected EventFileTest()
		{
			Open();
		}

		/// <summary>
		/// A new event file name in the program's data folder.
		/// </summary>
		protected static string NewPath(string prefix)
		{
			return DataService.DBPATH + prefix + "-" + Guid.NewGuid().ToString("N") + ".sdf";
		}

		private void Open()
		{
			FileName = NewPath("test");
			using (var ctx = OpenContext())
				ctx.CreateDatabase();
			DataService.OpenFile(FileName);
		}

		public void Dispose()
		{
			File.Delete(FileName);
		}

		/// <summary>
		/// A data context of the test's own on the event file, for what no screen writes (lane draws).
		/// </summary>
		protected SprintDataDataContext OpenContext()
		{
			return new SprintDataDataContext(new SqlCeConnection("Data Source=" + FileName));
		}

		protected int NewObjective(ObjectivesViewModel objective)
		{
			DataService.SaveObjective(objective);
			return DataService.GetObjectives().Single(x => x.Title == objective.Title).Id;
		}

		protected int NewSquad(string code, int games, params int[] objectives)
		{
			var squad = new SquadViewModel { Code = code, Title = "Squad " + code, Start = new DateTime(2026, 3, 1), GameCount = games, LeftLane = 1, RightLane = 10 };
			squad.Objectives.AddRange(objectives);
			DataService.SaveSquad(squad);
			return DataService.GetSquads().Single(x => x.Code == code).Id;
		}

		protected int NewBowler(string firstname, Gender gender, int average, params int[] squads)
		{
			var bowler = new BowlerViewModel { Firstname = firstname, Surname = "Test", Gender = gender, EnteringAvg = average };
			foreach (int squad in squads)
				bowler.Squads.Add(squad);
			DataService.SaveBowler(bowler);
			return DataService.GetBowlers().Single(x => x.Firstname == firstname).BowlerId;
		}

		/// <summary>
		/// Enters a bowler's scratch scores in a squad as the score entry screen does.
		/// </summary>
		protected void Score(int squad, int bowler, params int?[] scratch)
		{
			var games = DataService.GetBowlerGamesInSquad(squad).Single(x => x.BowlerId == bowler).Games.OrderBy(x => x.GameNo).ToList();
			for (int i = 0; i < scratch.Length; i++)
				games[i].Scratch = scratch[i];
			DataService.SaveScores(games);
		}
	}
}
