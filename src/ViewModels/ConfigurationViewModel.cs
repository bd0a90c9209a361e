/*
 * Plain data for one event: id, title, start date, venue and slug, with no change notification.
 */
using System;

namespace Simpler.Tenpin.Sprint.ViewModels
{
  class ConfigurationViewModel
  {
    public Guid EventId { get; set;}
    public string Title { get; set; } 
    public DateTime StartDate { get; set; }
    public string Venue { get; set; }
    public string Slug { get; set; }
  }
}
