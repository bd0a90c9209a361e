/*
 * Checks event files as DataService opens and lists them. A blank file gets every table the LINQ
 * to SQL mapping names. An older file gains its missing columns and tables when opened. Saved
 * settings show up in the event list, while a file that is not a database is skipped. Count reads
 * one integer straight from a file through its own SqlCeConnection, apart from DataService, so the
 * checks see what is really on disk.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Sprint.Data;
using Simpler.Tenpin.Sprint.ViewModels;
using Xunit;

namespace Simpler.Tenpin.Sprint.Tests
{
	public class EventTests : EventFileTest
	{
		private static int Count(string file, string sql)
		{
			using (var connection = new SqlCeConnection("Data Source=" + file))
			using (var command = connection.CreateCommand())
			{
				connection.Open();
				command.CommandText = sql;
				// The COUNT(*) result is cast to int, so the command must hand it back as Int32.
				return (int)command.ExecuteScalar();
			}
		}

		[Fact]
		public void OpeningANewFileBuildsEveryMappedTable()
		{
			string blank = NewPath("blank");
			try
			{
				DataService.OpenFile(blank);
				// The context is used only for its mapping, which names every table the opened
				// file should hold.
				using (var ctx = new SprintDataDataContext(string.Empty))
					foreach (var table in ctx.Mapping.GetTables())
						Assert.Equal(1, Count(blank, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '" + table.TableName + "'"));
			}
			finally
			{
				File.Delete(blank);
			}
		}

		[Fact]
		public void ReopeningAnOlderFileAddsTheMissingColumns()
		{
			string older = NewPath("older");
			try
			{
				using (var connection = new SqlCeConnection("Data Source=" + older))
				using (var command = connection.CreateCommand())
				{
					connection.Open();
					// A Squad table lacking IsPointsBased, and no other table, makes the file look
					// older than the mapping.
					command.CommandText = "CREATE TABLE Squad (SquadId Int NOT NULL IDENTITY, Title NVarChar(100), StartDate DateTime NOT NULL, GameCount Int NOT NULL)";
					command.ExecuteNonQuery();
				}
				DataService.OpenFile(older);
				// Opening twice checks that the upgrade neither fails nor adds anything twice on a
				// file already brought up to date; each count below must be exactly 1.
				DataService.OpenFile(older);

				Assert.Equal(1, Count(older, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Squad' AND COLUMN_NAME = 'IsPointsBased'"));
				// ProgressionRule was never created above, so opening must also add whole missing
				// tables.
				Assert.Equal(1, Count(older, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'ProgressionRule' AND COLUMN_NAME = 'SkipNumber '"));
				DataService.SaveSquad(new SquadViewModel { Code = "A", Title = "Old", Start = DateTime.Today, GameCount = 3, IsPointBased = true });
				Assert.True(DataService.GetSquads().Single().IsPointBased);
			}
			finally
			{
				File.Delete(older);
			}
		}

		[Fact]
		public void SavedSettingsAreListedAsAnEventAndOtherFilesAreSkipped()
		{
			string junk = NewPath("junk");
			// A plain-text file with the event file extension, which ListEvents must skip rather
			// than fail on.
			File.WriteAllText(junk, "not an event");
			try
			{
				var id = Guid.NewGuid();
				DataService.SaveConfig(new ConfigurationViewModel { EventId = id, Title = "Spring Open", Venue = "Lanes", StartDate = new DateTime(2026, 3, 1), Slug = "spring" });
				// The second save carries a new EventId, yet the asserts below expect the first id
				// kept and every other field replaced. The settings behave as one record.
				DataService.SaveConfig(new ConfigurationViewModel { EventId = Guid.NewGuid(), Title = "Spring Open 2026", Venue = "Lanes", StartDate = new DateTime(2026, 3, 2), Slug = "spring" });

				var config = DataService.GetConfig();
				Assert.Equal(id, config.EventId);
				Assert.Equal("Spring Open 2026", config.Title);
				Assert.Equal("Lanes", config.Venue);
				Assert.Equal(new DateTime(2026, 3, 2), config.StartDate);

				var events = DataService.ListEvents();
				// Backslashes become slashes before the name is taken, as SqlCeConnection.FilePath
				// does, so the name matches on systems where the separator is '/'.
				var listed = events.Single(x => x.File.Name == Path.GetFileName(FileName.Replace('\\', '/')));
				Assert.Equal("Spring Open 2026", listed.Title);
				Assert.Equal(new DateTime(2026, 3, 2), listed.Start);
				Assert.DoesNotContain(events, x => x.File.Name == Path.GetFileName(junk.Replace('\\', '/')));
			}
			finally
			{
				File.Delete(junk);
			}
		}
	}
}
