/*
 * Plain id, name and description record for one lane draw option.
 */
namespace Simpler.Tenpin.Sprint.ViewModels
{
  public class LaneDrawViewModel
  {
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
  }
}
