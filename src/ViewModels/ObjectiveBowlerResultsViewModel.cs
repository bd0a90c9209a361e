/*
 * One bowler's results within an objective: identity, squad label, the list of GameViewModel rows
 * and aggregate figures. It only holds values; Scratch, Total, Average and Rank are not computed
 * here, so whoever builds it must fill them consistently with Games.
 */
using System.Collections.Generic;
using Simpler.Tenpin.Integration;

namespace Simpler.Tenpin.Sprint.ViewModels
{
  public class ObjectiveBowlerResultsViewModel
  {
    public int BowlerId { get; set; }
    public int SquadId { get; set; }

    public string SquadLabel { get; set; }

    public string BowlerName { get; set; }
    public Gender Gender { get; set; }
    public List<GameViewModel> Games { get; set; }
    public int Scratch { get; set; }
    public int Total { get; set; }
    public int? CarryIn { get; set; }
    public int Average { get; set; }
    public double ActualAverage { get; set; }
    public int? Rank { get; set; }
    public bool IsRankEqual { get; set; }
    public string Firstname { get; set; }
    public string Surname { get; set; }
    public string Membership { get; set; }
    public int? BonusPer { get; set; }
    public int? CarryGames { get; set; }
    public double? Points { get; set; }
  }
}
