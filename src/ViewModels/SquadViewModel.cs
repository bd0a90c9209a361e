/*
 * Describes one squad: its schedule, lane range, game and block counts, capacity and the ids of
 * its objectives, a list the constructor starts empty. ToString returns Title for display, and no
 * property raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Controls;

namespace Simpler.Tenpin.Sprint.ViewModels
{
  public class SquadViewModel : INotifyPropertyChanged, ISelectableItem
  {
    public override string ToString()
    {
      return Title;
    }
    public event PropertyChangedEventHandler PropertyChanged;
    void NotifyPropertyChanged(string property)
    {
      if (PropertyChanged == null) return;
      PropertyChanged(this, new PropertyChangedEventArgs(property));
    }
    public SquadViewModel()
    {
      Objectives = new List<int>();
    }
    public int Id { get; set; }
    public string Title { get; set; }
    public string Code { get; set; }
    public DateTime Start { get; set; }
    public int LeftLane { get; set; }
    public int RightLane { get; set; }
    public int GameCount { get; set; }
    public int BlockSize { get; set; } 
    public int? LaneDrawId { get; set; }
    public List<int> Objectives { get; set; }
    public int MaxBowlers { get; set; }
    public int FreeSpace
    {
      get
      {
        // A non-positive Id is treated as a squad with no bowlers, so all MaxBowlers places count
        // as free. Otherwise each read queries DataService. For example, MaxBowlers 24 with 18
        // bowlers returns 6, and the result goes negative if the squad holds more bowlers than
        // MaxBowlers.
        if (Id <= 0) return MaxBowlers;
        return MaxBowlers - DataService.GetBowlersInSquad(this.Id).Count;
      }
    }
    public bool IsMatchplay { get; set; }
    public string ComscoreCode { get; set; }
    public int? FirstRound { get; set; }
    public bool IsChecked { get; set; }
    public bool IsPointBased { get; set; }
  }
}
