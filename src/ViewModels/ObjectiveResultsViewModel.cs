/*
 * Nested results model. SprintEventPublishModel carries the event's identity and a list of
 * ObjectiveResultsViewModel, and each of those lists ObjectiveBowlerResultsViewModel entries with
 * their games. No constructor creates these lists, so they stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Simpler.Tenpin.Sprint.ViewModels
{
  public class SprintEventPublishModel
  {
    public Guid UniqueIdentifier { get; set; } 
    public string Slug { get; set; }
    public string Title { get; set; }  
    public DateTime StartDate { get; set; }
    public List<ObjectiveResultsViewModel> Objectives { get; set; }
  }   
  public class ObjectiveResultsViewModel
  {
    public int Id { get; set; }
    public string Title { get; set; }
    public List<ObjectiveBowlerResultsViewModel> Bowlers { get; set; }
    public int? HandicapPer { get; set; }
    public int? HandicapThreshold { get; set; }
    public bool SplitGenders { get; set; }
    public bool IsHandicap { get; set; }
  }
}
