namespace Simpler.Tenpin.Integration
{
	/// <summary>
	/// A bowler's gender as stored in the event files (0, 1 and 2). Both means either gender.
	/// </summary>
	public enum Gender
	{
		Male = 0,
		Female = 1,
		Both = 2
	}
}
