using System;
using System.IO;

namespace Simpler.Tenpin.Integration.Generic
{
	/// <summary>
	/// An event file that can be picked from a list.
	/// </summary>
	public class SelectableEvent
	{
		public string Title { get; set; }
		public FileInfo File { get; set; }
		public DateTime? Start { get; set; }
	}
}
