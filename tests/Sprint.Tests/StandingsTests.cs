/*
 * Checks the standings that GetObjectiveStandings builds from scored games: handicap totals,
 * averages, rank tie-breaks, gender-split and points ranking, and pinfall carried into a squad. It
 * also checks the qualifying summary printed on match cards. Each test sets up objectives, squads
 * and bowlers, scores games with Score, then reads the standings or cards back.
 */
using System.Linq;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Sprint.ViewModels;
using Xunit;

namespace Simpler.Tenpin.Sprint.Tests
{
	public class StandingsTests : EventFileTest
	{
		[Fact]
		public void HandicapIsAddedForEachScoredGame()
		{
			// Handicap is 80% of the gap below 220 for each game. Ann at 180 gets (220-180)*0.8 =
			// 32, Bob at 230 is above the threshold and gets none, and Cat at 200 gets 16.
			int objective = NewObjective(new ObjectivesViewModel { Title = "Handicap", IsHcp = true, HcpThreshold = 220, HcpPercent = 80 });
			int squad = NewSquad("A", 3, objective);
			int ann = NewBowler("Ann", Gender.Female, 180, squad);
			int bob = NewBowler("Bob", Gender.Male, 230, squad);
			int other = NewSquad("B", 2);
			// Cat's squad B is not linked to the objective, but she is entered in it directly
			// through Objectives, so her games still count toward it.
			DataService.SaveBowler(new BowlerViewModel { Firstname = "Cat", Surname = "Test", Gender = Gender.Female, EnteringAvg = 200, Squads = { other }, Objectives = { objective } });
			int cat = DataService.GetBowlers().Single(x => x.Firstname == "Cat").BowlerId;
			Score(squad, ann, 200, 210);
			Score(squad, bob, 240, 250);
			Score(other, cat, 190, 200);

			var standings = DataService.GetObjectiveStandings(objective);

			Assert.True(standings.IsHandicap);
			var first = standings.Bowlers.Single(x => x.BowlerId == ann);
			// 200+210 = 410 scratch plus 32 for each of two games gives 474. That is below Bob's
			// 490, which is why Bob ranks 1 and Ann 2.
			Assert.Equal(410 + 2 * 32, first.Total);
			Assert.Equal(410, first.Scratch);
			Assert.Equal(205, first.ActualAverage);
			// A game's Handicap value is the score with handicap added, so 200+32 = 232.
			Assert.Equal(232, first.Games.Single(x => x.GameNo == 1).Handicap);
			var second = standings.Bowlers.Single(x => x.BowlerId == bob);
			Assert.Equal(490, second.Total);
			Assert.Equal(new int?[] { 1, 2 }, new[] { second.Rank, first.Rank });
			Assert.Equal(390 + 2 * 16, standings.Bowlers.Single(x => x.BowlerId == cat).Total);
		}

		[Fact]
		public void RanksBreakTiesOnTheLastGameSplitByGenderOrGoByPoints()
		{
			int plain = NewObjective(new ObjectivesViewModel { Title = "Plain" });
			int split = NewObjective(new ObjectivesViewModel { Title = "Split", IsGendered = true });
			int points = NewObjective(new ObjectivesViewModel { Title = "Points", IsPointBased = true });
			int squad = NewSquad("A", 2, plain, split, points);
			int early = NewBowler("Early", Gender.Male, 180, squad);
			int late = NewBowler("Late", Gender.Male, 180, squad);
			int woman = NewBowler("Woman", Gender.Female, 180, squad);
			// Early and Late both total 380, but Late scores more in the last game (200 against
			// 180). Woman totals 300.
			Score(squad, early, 200, 180);
			Score(squad, late, 180, 200);
			Score(squad, woman, 150, 150);
			var firstGames = DataService.GetBowlerGamesInSquad(squad).Select(x => x.Games.Single(g => g.GameNo == 1)).ToList();
			// Points are set on game 1 only: Late 2, Early 1 and Woman 0.5. The points objective
			// ranks by these rather than by pinfall.
			firstGames.ForEach(g => g.Points = g.BowlerId == early ? 1 : g.BowlerId == late ? 2 : 0.5);
			DataService.SaveScores(firstGames);

			Assert.Equal(new int?[] { 2, 1, 3 }, Ranks(plain, early, late, woman));
			// With the gendered objective, Woman is ranked 1 within the women and not against the
			// men's totals.
			Assert.Equal(new int?[] { 2, 1, 1 }, Ranks(split, early, late, woman));
			Assert.Equal(new int?[] { 2, 1, 3 }, Ranks(points, early, late, woman));
		}

		private static int?[] Ranks(int objective, params int[] bowlers)
		{
			// Looks each bowler up by id, so the returned ranks follow the order of the arguments,
			// not the order of the standings.
			var standings = DataService.GetObjectiveStandings(objective).Bowlers;
			return bowlers.Select(b => standings.Single(x => x.BowlerId == b).Rank).ToArray();
		}

		[Fact]
		public void ACarriedInBowlerKeepsThePinfallCarried()
		{
			int objective = NewObjective(new ObjectivesViewModel { Title = "Final" });
			int final = NewSquad("F", 2, objective);
			// Ann is given no squad here so that her entry to final, with its carry values, is
			// made directly just below.
			int ann = NewBowler("Ann", Gender.Female, 180);
			// Carries 400 scratch and 450 handicap over 2 games into final.
			DataService.SaveBowlerInSquad(new BowlerSquadViewModel { BowlerId = ann, SquadId = final, Average = 180, CarryScratch = 400, CarryHandicap = 450, CarryGames = 2, DrawNumber = 1 }, false);
			Score(final, ann, 200, 200);

			var standing = DataService.GetObjectiveStandings(objective).Bowlers.Single();

			// 400 carried plus 200+200 gives 800. The objective has no handicap, so Total equals
			// Scratch and the carried 450 is not used.
			Assert.Equal(800, standing.Scratch);
			Assert.Equal(800, standing.Total);
			// The average spans carried and new games: 800 / (2+2) = 200.
			Assert.Equal(200, standing.ActualAverage);
			Assert.Equal(400, standing.CarryIn);
		}

		[Fact]
		public void MatchCardsCarryTheQualifyingSummary()
		{
			int qualifying = NewObjective(new ObjectivesViewModel { Title = "Qualifying" });
			int squad = NewSquad("Q", 2, qualifying);
			int final = NewSquad("F", 1);
			int ann = NewBowler("Ann", Gender.Female, 180, squad, final);
			Score(squad, ann, 200, 180);
			DataService.SaveProgression(new ProgressionViewModel { SourceObjective = qualifying, DestinationSquad = final, Number = 8 });

			// Ann reaches final through the progression from qualifying, and her card summarises
			// her qualifying games.
			var card = DataService.GetSquadMatchCards(final).Single();

			Assert.Equal("Ann Test (180)", card.Bowler);
			Assert.Equal("200  180", card.QualScores);
			// 200+180 = 380 pins over 2 games, an average of 190. The text is built with
			// string.Format so the decimal matches the current culture.
			Assert.Equal(string.Format("{0:n1} Avg - 380 pins to Rank 1", 190d), card.QualSumm);
			// Over and under are counted against her entering average of 180. 200 is over, and 180
			// is equal, so it counts as neither. One over out of two games gives 50%. Against her
			// 190 qualifying average, 180 would have been under.
			Assert.Equal(string.Format("1 over, 0 under = {0:n1}%", 50d), card.OverUnder);
			Assert.Equal(string.Format("380/2 on Lane 0, Averaging {0:n1}", 190d), card.BestBlock);
		}
	}
}
