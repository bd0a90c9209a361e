using System;
using System.IO;
using System.Linq;
using Simpler.Tenpin.Sprint.ViewModels;
using Xunit;

namespace Simpler.Tenpin.Sprint.Tests
{
	public class EventTests : EventFileTest
	{
		[Fact]
		public void SavedSettingsAreListedAsAnEvent()
		{
			var id = Guid.NewGuid();
			DataService.SaveConfig(new ConfigurationViewModel { EventId = id, Title = "Spring Open", Venue = "Lanes", StartDate = new DateTime(2026, 3, 1), Slug = "spring" });

			var config = DataService.GetConfig();
			Assert.Equal(id, config.EventId);
			Assert.Equal("Spring Open", config.Title);
			Assert.Equal("spring", config.Slug);
			Assert.Equal(new DateTime(2026, 3, 1), config.StartDate);

			var listed = DataService.ListEvents().Single(x => x.File.Name == Path.GetFileName(FileName.Replace('\\', '/')));
			Assert.Equal("Spring Open", listed.Title);
			Assert.Equal(new DateTime(2026, 3, 1), listed.Start);
		}
	}
}
