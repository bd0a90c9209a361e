/*
 * Checks how DataService makes and scores games in a squad. The cases cover default games without
 * a lane draw, lanes from a calculated draw (odds and evens), lanes from a detailed draw stored as
 * LaneDrawDetail rows, matchplay bonuses, games found by scoring code, and score saves that notify
 * their objectives. Lane draws are written through the test's own data context. Squad then sets
 * lanes, game count, block size and draw id before CreateGames builds the cards.
 */
using System.Collections.Generic;
using System.Linq;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Sprint.Data;
using Simpler.Tenpin.Sprint.ViewModels;
using Xunit;

namespace Simpler.Tenpin.Sprint.Tests
{
	public class GameTests : EventFileTest
	{
		/// <summary>
		/// Enters a bowler in a squad at a draw position as Run Now does, with games on no lane yet.
		/// </summary>
		private int Seed(int squad, string firstname, Gender gender, int draw)
		{
			// NewBowler with no squads only creates the bowler; SaveBowlerInSquad then enters it
			// with the given draw number.
			int bowler = NewBowler(firstname, gender, 180);
			DataService.SaveBowlerInSquad(new BowlerSquadViewModel { BowlerId = bowler, SquadId = squad, Average = 180, DrawNumber = draw, Gender = gender }, false);
			return bowler;
		}

		private void WriteDraws(params LaneDrawMeta[] draws)
		{
			using (var ctx = OpenContext())
			{
				ctx.LaneDrawMetas.InsertAllOnSubmit(draws);
				ctx.SubmitChanges();
			}
		}

		private SquadViewModel Squad(int id, int left, int right, int games, int block, int draw)
		{
			// Read, changed and saved back whole, so the squad's other fields stay as NewSquad
			// left them.
			var squad = DataService.GetSquad(id);
			squad.LeftLane = left;
			squad.RightLane = right;
			squad.GameCount = games;
			squad.BlockSize = block;
			squad.LaneDrawId = draw;
			DataService.SaveSquad(squad);
			return squad;
		}

		[Fact]
		public void WithoutADrawEachBowlerGetsTheSquadsGames()
		{
			int squad = NewSquad("A", 3);
			NewBowler("Ann", Gender.Female, 180, squad);
			// The bowler was entered with 3 games. Raising the count to 4 expects CreateGames to
			// add game 4, and lane 0 marks games that have no lane.
			var changed = DataService.GetSquad(squad);
			changed.GameCount = 4;
			DataService.SaveSquad(changed);

			DataService.CreateGames(squad);

			var cards = DataService.GetSquadCards(squad);
			Assert.Equal(new[] { 1, 2, 3, 4 }, cards.Select(x => x.GameNo).OrderBy(x => x));
			Assert.All(cards, x => Assert.Equal(0, x.Lane));
			// A card's bowler text is first name, surname and average in brackets.
			Assert.Equal("Ann Test (180)", cards[0].Bowler);
		}

		[Fact]
		public void OddsAndEvensMoveEachSeedAPairPerBlockAndWrap()
		{
			WriteDraws(new LaneDrawMeta { Name = "Odds and Evens (1 pair)", Calculation = "ODDEVEN1" },
			           new LaneDrawMeta { Name = "Odds and Evens (2 pairs)", Calculation = "ODDEVEN2" });
			int squad = NewSquad("A", 10);
			Seed(squad, "Even", Gender.Male, 4);
			Seed(squad, "Odd", Gender.Female, 3);
			// Lanes 1 to 10, 10 games, blocks of 2, and draw id 1, which is expected to be
			// ODDEVEN1, the first draw written.
			Squad(squad, 1, 10, 10, 2, 1);

			DataService.CreateGames(squad);

			var cards = DataService.GetSquadCards(squad);
			// Draw 4 starts on lane 4 and draw 3 on lane 3. Every block of 2 games, the even seed
			// moves up one pair of lanes and the odd seed down one, wrapping within lanes 1 to 10.
			// That gives 4, 6, 8, 10 then 2 for the even seed, and 3, 1, then 9, 7, 5 for the odd
			// seed.
			Assert.Equal(new[] { 4, 4, 6, 6, 8, 8, 10, 10, 2, 2 }, cards.Where(x => x.Bowler.StartsWith("Even")).OrderBy(x => x.GameNo).Select(x => x.Lane));
			Assert.Equal(new[] { 3, 3, 1, 1, 9, 9, 7, 7, 5, 5 }, cards.Where(x => x.Bowler.StartsWith("Odd")).OrderBy(x => x.GameNo).Select(x => x.Lane));
		}

		[Fact]
		public void ADetailedDrawPutsTheLeftTeamOnItsLaneAndTheRightTeamBeside()
		{
			var draw = new LaneDrawMeta { Name = "Round robin", Teams = 4 };
			// Draw lanes count from the squad's left lane: lane 1 becomes 11 and lane 3 becomes
			// 13, with the right team on the next lane. Ann's game 2 is expected on lane 0, so the
			// round 2 detail, whose Gender value differs from round 1, places only Bob.
			draw.LaneDrawDetails.Add(new LaneDrawDetail { RoundNumber = 1, LeftLane = 1, LeftTeam = 1, RightTeam = 2, Gender = 2 });
			draw.LaneDrawDetails.Add(new LaneDrawDetail { RoundNumber = 2, LeftLane = 3, LeftTeam = 2, RightTeam = 1, Gender = 0 });
			WriteDraws(draw);
			int squad = NewSquad("A", 2);
			Seed(squad, "Ann", Gender.Female, 1);
			int bob = Seed(squad, "Bob", Gender.Male, 2);
			Squad(squad, 11, 20, 2, 2, 1);

			DataService.CreateGames(squad);

			var cards = DataService.GetSquadCards(squad).Select(x => x.Bowler.Split(' ')[0] + x.GameNo + "@" + x.Lane).OrderBy(x => x);
			Assert.Equal(new[] { "Ann1@11", "Ann2@0", "Bob1@12", "Bob2@13" }, cards);
			Score(squad, bob, 210, 190);
			// Bob's scratch total is 210 + 190 = 400.
			Assert.Equal(400, DataService.GetBowlerGamesInSquad(squad).Single(x => x.BowlerId == bob).ScratchTotal);
		}

		[Fact]
		public void MatchplayGamesSettleTheBonusOnceBothScoresAreIn()
		{
			DataService.SaveConfig(new ConfigurationViewModel { EventId = System.Guid.NewGuid(), Title = "Open", StartDate = new System.DateTime(2026, 3, 1), Slug = "open" });
			int objective = NewObjective(new ObjectivesViewModel { Title = "Handicap", IsHcp = true, HcpThreshold = 220, HcpPercent = 80 });
			// Without a lane draw, a single game saved through SaveGames counts straight into the
			// scratch total.
			int plain = NewSquad("P", 1, objective);
			int cat = NewBowler("Cat", Gender.Female, 180, plain);
			DataService.SaveGames(new List<GameViewModel> { new GameViewModel { BowlerId = cat, SquadId = plain, GameNo = 1, Scratch = 200 } });
			Assert.Equal(200, DataService.GetBowlerGamesInSquad(plain).Single().ScratchTotal);

			var draw = new LaneDrawMeta { Name = "Pairs", Teams = 3 };
			draw.LaneDrawDetails.Add(new LaneDrawDetail { RoundNumber = 1, LeftLane = 1, LeftTeam = 1, RightTeam = 2, Gender = 0 });
			// Teams 1 and 2 sit on two round 1 details, lanes 1 and 3, that differ only in Gender.
			// Team 3, Odd, is drawn against a team 4 that no bowler fills.
			draw.LaneDrawDetails.Add(new LaneDrawDetail { RoundNumber = 1, LeftLane = 3, LeftTeam = 1, RightTeam = 2, Gender = 1 });
			draw.LaneDrawDetails.Add(new LaneDrawDetail { RoundNumber = 1, LeftLane = 5, LeftTeam = 3, RightTeam = 4, Gender = 2 });
			WriteDraws(draw);
			int squad = NewSquad("M", 1, objective);
			Squad(squad, 1, 6, 1, 1, 1);
			int ann = NewBowler("Ann", Gender.Male, 180);
			int bob = NewBowler("Bob", Gender.Male, 200);
			int odd = NewBowler("Odd", Gender.Male, 200);
			DataService.SaveBowlerInSquad(new BowlerSquadViewModel { BowlerId = ann, SquadId = squad, Average = 180, DrawNumber = 1, BonusPerGame = 5 }, false);
			DataService.SaveBowlerInSquad(new BowlerSquadViewModel { BowlerId = bob, SquadId = squad, Average = 200, DrawNumber = 2 }, false);
			DataService.SaveBowlerInSquad(new BowlerSquadViewModel { BowlerId = odd, SquadId = squad, Average = 200, DrawNumber = 3 }, false);

			// Scores arrive one bowler at a time, so a pair's bonus can only be settled once both
			// of its scores are in.
			DataService.SaveGames(new List<GameViewModel> { new GameViewModel { BowlerId = ann, SquadId = squad, GameNo = 1, Scratch = 190 } });
			DataService.SaveGames(new List<GameViewModel> { new GameViewModel { BowlerId = bob, SquadId = squad, GameNo = 1, Scratch = 210 } });
			DataService.SaveGames(new List<GameViewModel> { new GameViewModel { BowlerId = odd, SquadId = squad, GameNo = 1, Scratch = 150 } });

			var bonus = DataService.GetBowlerGamesInSquad(squad).ToDictionary(x => x.BowlerId, x => x.Games.Single().Bonus);
			// Ann, who loses 190 to 210, is expected at her BonusPerGame of 5. Bob, the winner, is
			// expected at 20, and Odd, whose opponent is empty, at 0.
			Assert.Equal(new int?[] { 5, 20, 0 }, new[] { bonus[ann], bonus[bob], bonus[odd] });
		}

		[Fact]
		public void BowlersReadByScoringCodeGetDefaultGames()
		{
			// The squad.Id read below requires SaveSquad to write the new id back into this view
			// model. ComscoreCode is the code GetBowlerGamesInCode looks up.
			var squad = new SquadViewModel { Code = "A", Title = "Squad A", Start = new System.DateTime(2026, 3, 1), GameCount = 3, ComscoreCode = "$M4" };
			DataService.SaveSquad(squad);
			int ann = NewBowler("Ann", Gender.Female, 180);
			// Entered with true rather than the false that Seed passes; the three default games
			// are still expected.
			DataService.SaveBowlerInSquad(new BowlerSquadViewModel { BowlerId = ann, SquadId = squad.Id, Average = 180, DrawNumber = 1 }, true);

			Assert.Equal(new[] { 1, 2, 3 }, DataService.GetBowlerGamesInCode("$M4").Single().Games.Select(x => x.GameNo).OrderBy(x => x));
		}

		[Fact]
		public void SavedScoresAreStoredAndTheirObjectivesAreTold()
		{
			int objective = NewObjective(new ObjectivesViewModel { Title = "Open" });
			int squad = NewSquad("A", 3, objective);
			int bowler = NewBowler("Ann", Gender.Female, 180, squad);
			var told = new List<int>();
			// DataService is static, so the handler is taken off in finally; otherwise it would
			// stay attached after this test.
			DataService.ObjectiveScoresChangedHandler handler = told.Add;
			DataService.OnObjectiveScoresChanged += handler;
			try
			{
				var game = DataService.GetBowlerGamesInSquad(squad).Single().Games.Single(x => x.GameNo == 2);
				game.Scratch = 245;
				game.Bonus = 10;
				game.Points = 1.5;
				DataService.SaveScores(new List<GameViewModel> { game });
			}
			finally
			{
				DataService.OnObjectiveScoresChanged -= handler;
			}

			// Saving one game notifies its squad's objective exactly once.
			Assert.Equal(new[] { objective }, told);
			var saved = DataService.GetBowlerGamesInSquad(squad).Single();
			var second = saved.Games.Single(x => x.GameNo == 2);
			Assert.Equal(new object[] { 245, 10, 1.5 }, new object[] { second.Scratch, second.Bonus, second.Points });
			// Only game 2 is scored, so the scratch total is 245; the bonus of 10 is not added to
			// it.
			Assert.Equal(245, saved.ScratchTotal);
		}
	}
}
