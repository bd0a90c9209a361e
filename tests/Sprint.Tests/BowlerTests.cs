/*
 * Checks how DataService keeps bowlers in the fresh event file that EventFileTest opens: saving
 * one with squads and objectives, reading a row with no stored gender, dropping squads, and
 * deleting a bowler. Each test writes through DataService and reads back through its listing
 * methods, so the assertions cover both the save and the way the reads shape what was saved.
 */
using System.Linq;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Sprint.Data;
using Simpler.Tenpin.Sprint.ViewModels;
using Xunit;

namespace Simpler.Tenpin.Sprint.Tests
{
	public class BowlerTests : EventFileTest
	{
		[Fact]
		public void SavingABowlerEntersTheSquadsWithDefaultGames()
		{
			int objective = NewObjective(new ObjectivesViewModel { Title = "Open" });
			int squad = NewSquad("A", 4);
			var bowler = new BowlerViewModel { Firstname = "Ann", Surname = "Lee", Gender = Gender.Female, EnteringAvg = 185, Rank = 3, IsSilver = true, Membership = "ABCDEFGHIJKLMNOPQRSTUVWXYZ12" };
			bowler.Squads.Add(squad);
			bowler.Objectives.Add(objective);

			DataService.SaveBowler(bowler);

			var saved = DataService.GetBowlers().Single();
			// The 28-character membership is expected back as its first 21 characters followed by
			// "...".
			Assert.Equal("ABCDEFGHIJKLMNOPQRSTU...", saved.Membership);
			Assert.Equal(new object[] { "Ann", "Lee", Gender.Female, 185, 3, true }, new object[] { saved.Firstname, saved.Surname, saved.Gender, saved.EnteringAvg, saved.Rank, saved.IsSilver });
			Assert.Equal(new[] { squad }, saved.Squads);
			Assert.Equal(new[] { objective }, saved.Objectives);
			// The entering average becomes the bowler's average in the squad. One card is expected
			// per game of the squad, so 4 games give game numbers 1 to 4.
			Assert.Equal(185, DataService.GetBowlersInSquad(squad).Single().Average);
			Assert.Equal(new[] { 1, 2, 3, 4 }, DataService.GetSquadCards(squad).Select(x => x.GameNo).OrderBy(x => x));
		}

		[Fact]
		public void ABowlerWithNoGenderStoredIsListedInTheSquad()
		{
			int squad = NewSquad("A", 2);
			using (var ctx = OpenContext())
			{
				// Written through the test's own context with no Gender set, which a
				// BowlerViewModel save would always fill. Both squad listings are expected to read
				// such a row as Male.
				ctx.Bowlers.InsertOnSubmit(new Bowler { Firstname = "Kim", Surname = "Test", EnteringAverage = 170, BowlerSquads = { new BowlerSquad { SquadId = squad, Average = 170 } } });
				ctx.SubmitChanges();
			}

			Assert.Equal(Gender.Male, DataService.GetBowlersInSquad(squad).Single().Gender);
			Assert.Equal(Gender.Male, DataService.GetBowlerGamesInSquad(squad).Single().Gender);
		}

		[Fact]
		public void DroppingASquadFromABowlerRemovesItsGames()
		{
			int first = NewSquad("A", 3);
			int second = NewSquad("B", 2);
			int id = NewBowler("Bob", Gender.Male, 200, first, second);
			// Two cards for the two-game squad show that NewBowler made the games before this
			// squad is dropped.
			Assert.Equal(2, DataService.GetSquadCards(second).Count);

			var bowler = DataService.GetBowlers().Single();
			bowler.Squads.Remove(second);
			DataService.SaveBowler(bowler);

			Assert.Empty(DataService.GetSquadCards(second));
			Assert.Empty(DataService.GetBowlersInSquad(second));
			Assert.Equal(3, DataService.GetSquadCards(first).Count);

			// Taking the bowler off its last squad also removes those 3 games, and GetBowlers then
			// lists no squads for it.
			DataService.RemoveBowlerFromSquad(id, first);
			Assert.Empty(DataService.GetSquadCards(first));
			Assert.Empty(DataService.GetBowlers().Single().Squads);
		}

		[Fact]
		public void DeletingABowlerRemovesEntriesAndGames()
		{
			int objective = NewObjective(new ObjectivesViewModel { Title = "Open" });
			int squad = NewSquad("A", 3, objective);
			int id = NewBowler("Cat", Gender.Female, 170, squad);
			NewBowler("Dan", Gender.Male, 190, squad);

			DataService.DeleteBowler(id);

			Assert.Equal(new[] { "Dan" }, DataService.GetBowlers().Select(x => x.Firstname));
			Assert.Equal(new[] { "Dan" }, DataService.GetBowlersInSquad(squad).Select(x => x.Firstname));
			// The 3 cards left are Dan's, one per game of the 3-game squad; Cat's are gone.
			Assert.Equal(3, DataService.GetSquadCards(squad).Count);
		}
	}
}
