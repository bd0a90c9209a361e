/*
 * Checks that objectives, squads and progression rules saved through DataService read back field
 * for field. It also checks that deleting an objective or a squad removes the squad links, bowler
 * entries, progression rules and cards that point at it. Records are built with the NewObjective,
 * NewSquad and NewBowler helpers from EventFileTest, and rules are then attached to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Sprint.ViewModels;
using Xunit;

namespace Simpler.Tenpin.Sprint.Tests
{
	public class SetupTests : EventFileTest
	{
		[Fact]
		public void ObjectivesAreSavedAndDeletingOneDropsItsLinksAndRules()
		{
			// Collects the id passed on each ObjectiveDetailsUpdated. The handler is removed
			// before the assertion so that later saves cannot add to the list, and the list must
			// hold exactly one id per new objective, in creation order.
			var told = new List<int>();
			DataService.ObjectiveDetailsUpdatedHandler handler = told.Add;
			DataService.OnObjectiveDetailsUpdated += handler;
			int open = NewObjective(new ObjectivesViewModel { Title = "Open", IsHcp = true, HcpThreshold = 220, HcpPercent = 80, IsGendered = true, AppearanceCount = 2, IsMatchplay = true, IsPointBased = true });
			int other = NewObjective(new ObjectivesViewModel { Title = "Other" });
			DataService.OnObjectiveDetailsUpdated -= handler;
			Assert.Equal(new[] { open, other }, told);
			var saved = DataService.GetObjective(open);
			Assert.True(saved.IsHcp && saved.IsGendered && saved.IsMatchplay && saved.IsPointBased);
			Assert.Equal(new[] { 220, 80, 2 }, new[] { saved.HcpThreshold, saved.HcpPercent, saved.AppearanceCount });

			// Squad A links both objectives, so after open is deleted its list must shrink to
			// other alone instead of keeping a dangling id.
			int squad = NewSquad("A", 3, open, other);
			int final = NewSquad("F", 3);
			// This rule takes its source from open, so deleting open must remove the rule as well,
			// which the last assertion checks.
			DataService.SaveProgression(new ProgressionViewModel { SourceObjective = open, DestinationSquad = final, Number = 8 });

			DataService.DeleteObjective(open);

			Assert.Equal(new[] { other }, DataService.GetObjectives().Select(x => x.Id));
			Assert.Equal(new[] { other }, DataService.GetSquad(squad).Objectives);
			Assert.Empty(DataService.GetProgressionRules());
		}

		[Fact]
		public void SquadsAreSavedInStartOrderWithTheirObjectives()
		{
			int first = NewObjective(new ObjectivesViewModel { Title = "First" });
			int second = NewObjective(new ObjectivesViewModel { Title = "Second" });
			// B is saved first but starts later. The expected order A, B below shows that
			// GetSquads sorts by start time, not by save order or code.
			DataService.SaveSquad(new SquadViewModel { Code = "B", Title = "Later", Start = new DateTime(2026, 3, 2), GameCount = 6, LeftLane = 3, RightLane = 8, BlockSize = 3, MaxBowlers = 12, IsMatchplay = true, IsPointBased = true, FirstRound = 2, ComscoreCode = "$M4", Objectives = { first, second } });
			DataService.SaveSquad(new SquadViewModel { Code = "A", Title = "Earlier", Start = new DateTime(2026, 3, 1, 9, 30, 0), GameCount = 3 });

			var squads = DataService.GetSquads();
			Assert.Equal(new[] { "A", "B" }, squads.Select(x => x.Code));
			var later = squads[1];
			Assert.Equal(new object[] { "Later", 6, 3, 8, 3, 12, true, true, 2, "$M4" }, new object[] { later.Title, later.GameCount, later.LeftLane, later.RightLane, later.BlockSize, later.MaxBowlers, later.IsMatchplay, later.IsPointBased, later.FirstRound, later.ComscoreCode });
			// Sorted before comparing because the order in which a squad's objectives come back is
			// not part of the contract.
			Assert.Equal(new[] { first, second }, later.Objectives.OrderBy(x => x));
			Assert.Equal(new DateTime(2026, 3, 1, 9, 30, 0), squads[0].Start);

			// Removing an id and saving again must replace the stored link set, not merge with it,
			// so only second remains.
			later.Objectives.Remove(first);
			DataService.SaveSquad(later);
			Assert.Equal(new[] { second }, DataService.GetSquad(later.Id).Objectives);
		}

		[Fact]
		public void DeletingASquadDropsItsEntriesRulesAndGames()
		{
			int squad = NewSquad("A", 3);
			int final = NewSquad("F", 3);
			// Ann is entered in both squads, so deleting A must leave her with final only.
			int bowler = NewBowler("Ann", Gender.Female, 180, squad, final);
			DataService.SaveProgression(new ProgressionViewModel { SourceSquad = squad, DestinationSquad = final, Number = 4 });

			DataService.DeleteSquad(squad);

			Assert.Equal(new[] { final }, DataService.GetSquads().Select(x => x.Id));
			Assert.Equal(new[] { final }, DataService.GetBowlers().Single().Squads);
			Assert.Empty(DataService.GetProgressionRules());
			// The surviving squad keeps its cards, while the deleted squad's id yields an empty
			// list rather than an error.
			Assert.Equal(3, DataService.GetSquadCards(final).Count);
			Assert.Empty(DataService.GetSquadCards(squad));
		}

		[Fact]
		public void ProgressionsAreSavedAndDeleted()
		{
			int objective = NewObjective(new ObjectivesViewModel { Title = "Open" });
			int final = NewSquad("F", 3);
			// Only SourceObjective is set, so the rule must read back with a null SourceSquad.
			DataService.SaveProgression(new ProgressionViewModel { SourceObjective = objective, DestinationSquad = final, Number = 8, SkipNumber = 2, Gender = Gender.Female, IsPinfallCarried = false });

			var rule = DataService.GetProgressionRules().Single();
			Assert.Equal(objective, rule.SourceObjective);
			Assert.Null(rule.SourceSquad);
			Assert.Equal(new object[] { final, 8, 2, Gender.Female, false }, new object[] { rule.DestinationSquad, rule.Number, rule.SkipNumber, rule.Gender, rule.IsPinfallCarried });

			// Deletion is given the rule object as read back, not an id.
			DataService.DeleteProgression(rule);
			Assert.Empty(DataService.GetProgressionRules());
		}
	}
}
