/*
 * Plain record linking an optional source squad or objective to a destination squad, with Number,
 * SkipNumber, Gender and IsPinfallCarried settings.
 */
using Simpler.Tenpin.Integration;

namespace Simpler.Tenpin.Sprint.ViewModels
{
  public class ProgressionViewModel
  {
    public int Id { get; set; }
    public int? Number { get; set; }
    public int? SkipNumber { get; set; }
    public int? SourceSquad { get; set; }
    public int? SourceObjective { get; set; }
    public int DestinationSquad { get; set; }
    public Gender Gender { get; set; }
    public bool IsPinfallCarried { get; set; }
  }
}
