/*
 * Card data for one bowler's game on a lane; MatchCardViewModel inherits these fields and adds
 * QualScores, QualSumm, BestBlock and OverUnder, all stored as strings.
 */
namespace Simpler.Tenpin.Sprint.ViewModels
{
  public class GameCardViewModel
  {
    public int Lane { get; set; }
    public int GameNo { get; set; }
    public string Bowler { get; set; }
  }
  public class MatchCardViewModel : GameCardViewModel
  {
    public string QualScores { get; set; }
    public string QualSumm { get; set; }
    public string BestBlock { get; set; }
    public string OverUnder { get; set; }
  }
}
