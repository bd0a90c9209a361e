/*
 * Runs the client against a local results server seeded from a JSON file. It checks trophy event
 * and qualifier lookups, membership and silver lookups, and that posted or scraped event standings
 * reach the server intact. The fixture starts one server for the whole test class and points the
 * client's Live target at it. Each test then reads back what the server stored by calling Posted.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Sprint.ViewModels;
using TenpinResultsServer;
using Xunit;

namespace Simpler.Tenpin.Sprint.Tests
{
	/// <summary>
	/// Starts the results service stand-in at the address the client's Live setting names, with a
	/// small data file of its own.
	/// </summary>
	public sealed class ResultsServiceFixture : IDisposable
	{
		/// <summary>
		/// A temporary file that Dispose deletes once the class's tests are done.
		/// </summary>
		private readonly string dataFile = Path.GetTempFileName();
		public readonly ResultsServer Server;

		public ResultsServiceFixture()
		{
			// Spring lists Bob (rank 2) before Ann (rank 1), so the lookup test's Ann-then-Bob
			// order shows qualifiers coming back sorted by rank. The autumn event has no
			// qualifiers.
			File.WriteAllText(dataFile, @"{
				""events"": [
					{ ""id"": 7, ""slug"": ""spring"", ""title"": ""Spring Trophy"", ""qualifiers"": [
						{ ""firstname"": ""Bob"", ""surname"": ""Hill"", ""membership"": ""200002"", ""average"": 205, ""rank"": 2, ""gender"": 0 },
						{ ""firstname"": ""Ann"", ""surname"": ""Lee"", ""membership"": ""100001"", ""average"": 190, ""rank"": 1, ""gender"": 1 } ] },
					{ ""id"": 8, ""slug"": ""autumn"", ""title"": ""Autumn Trophy"", ""qualifiers"": [] } ],
				""members"": [
					{ ""firstname"": ""Ann"", ""surname"": ""Lee"", ""membership"": ""100001"", ""silver"": true },
					{ ""firstname"": ""Bob"", ""surname"": ""Hill"", ""membership"": ""200002"", ""silver"": false } ] }");
			// The server listens at the same address that the Live target uses, so setting TARGET
			// to Live below sends every client call to it.
			Server = new ResultsServer(ConfigurationManager.AppSettings["TenpinResultsLive"], dataFile);
			Server.Start();
			// The key set here is the one Posted sends in its ApiKey header when it reads data
			// back.
			TenpinResultsWebAPI.SetConfiguration(new ConfigSettings { ApiKey = "key", ApiPassword = "password" });
			TenpinResultsWebAPI.TARGET = TargetEnvironment.Live;
		}

		public void Dispose()
		{
			Server.Stop();
			File.Delete(dataFile);
		}
	}

	/// <summary>
	/// xUnit builds a single ResultsServiceFixture for all tests in this class and disposes it
	/// after them, so the server and its stored posts are shared between tests.
	/// </summary>
	public class WebServiceTests : EventFileTest, IClassFixture<ResultsServiceFixture>
	{
		[Fact]
		public void TrophyEventsAndQualifiersAreFoundBySlug()
		{
			var events = TenpinResultsWebAPI.GetTrophyEvents("spring");
			Assert.Equal(7, events.Single().Id);
			Assert.Equal("Spring Trophy", events.Single().Title);
			// Event 7 is spring, so pairing it with the autumn slug yields no qualifiers.
			Assert.Empty(TenpinResultsWebAPI.GetTrophyQualifiers(7, "autumn", 0));

			var qualifiers = TenpinResultsWebAPI.GetTrophyQualifiers(7, "spring", 0);
			Assert.Equal(new[] { "Ann", "Bob" }, qualifiers.Select(x => x.Firstname));
			var ann = qualifiers[0];
			Assert.Equal(new object[] { "Lee", "100001", 190, 1, Gender.Female }, new object[] { ann.Surname, ann.Membership, ann.Average, ann.Rank, (Gender)ann.Gender });
			Assert.Equal(Gender.Male, (Gender)qualifiers[1].Gender);
			Assert.Equal(new[] { "Ann" }, TenpinResultsWebAPI.GetTrophyQualifiers(7, "spring", 1).Select(x => x.Firstname));
		}

		[Fact]
		public void MembershipAndSilverLookupsAnswerAsText()
		{
			Assert.Equal("100001", TenpinResultsWebAPI.PostAndReturnAsync(string.Empty, "Utility/SoftwareMembershipLookup/Ann/Lee"));
			// An unknown name comes back as empty text, not as an error.
			Assert.Equal(string.Empty, TenpinResultsWebAPI.PostAndReturnAsync(string.Empty, "Utility/SoftwareMembershipLookup/Cat/Nobody"));
			Assert.Equal("true", TenpinResultsWebAPI.PostAndReturnAsync(string.Empty, "Utility/SoftwareSilverLookup/100001"));
			Assert.Equal("false", TenpinResultsWebAPI.PostAndReturnAsync(string.Empty, "Utility/SoftwareSilverLookup/200002"));
		}

		/// <summary>
		/// Fetches, with the ApiKey header, the array of everything stored under path so far. Tests
		/// take the last entry as the newest post.
		/// </summary>
		private static JArray Posted(string path)
		{
			var client = new WebClient();
			client.Headers["ApiKey"] = "key";
			return JArray.Parse(client.DownloadString(ConfigurationManager.AppSettings["TenpinResultsLive"] + path));
		}

		[Fact]
		public void AScrapePublishesTheStandingsEvenWhenTheScoringSystemIsAway()
		{
			DataService.SaveConfig(new ConfigurationViewModel { EventId = Guid.NewGuid(), Title = "Scraped", StartDate = new DateTime(2026, 3, 1), Slug = "scraped" });
			int objective = NewObjective(new ObjectivesViewModel { Title = "Scraped Open" });
			int squad = NewSquad("A", 2, objective);
			Score(squad, NewBowler("Ann", Gender.Female, 190, squad), 200, 210);
			// The count before scraping lets the wait loop below tell when a new post has arrived.
			int before = Posted("SprintData/PostSprintData").Count;
			string error = null;
			// Captures the code argument, so the assertion can check that the scrape of $M4
			// reported an error.
			Integrator.OnScrapeErrorHandler handler = (message, exception, code) => error = code;
			Integrator.OnScrapeError += handler;
			try
			{
				Integrator.Scrape("$M4", false);
			}
			finally
			{
				Integrator.OnScrapeError -= handler;
			}

			Assert.Equal("$M4", error);
			// Polls up to 50 times at 100 ms intervals, about five seconds, because the publish
			// may land after Scrape has returned.
			for (int i = 0; i < 50 && Posted("SprintData/PostSprintData").Count == before; i++)
				System.Threading.Thread.Sleep(100);
			var objectives = (JArray)Posted("SprintData/PostSprintData").Last["Objectives"];
			// 200+210 = 410 with no handicap, so the standings were published even though the
			// scrape reported an error.
			Assert.Equal(410, (int)objectives.Single(x => (string)x["Title"] == "Scraped Open")["Bowlers"][0]["Total"]);
		}

		[Fact]
		public void APublishedEventArrivesWhole()
		{
			DataService.SaveConfig(new ConfigurationViewModel { EventId = Guid.NewGuid(), Title = "Spring Open", StartDate = new DateTime(2026, 3, 1), Slug = "spring" });
			int objective = NewObjective(new ObjectivesViewModel { Title = "Open" });
			int squad = NewSquad("A", 2, objective);
			int ann = NewBowler("Ann", Gender.Female, 190, squad);
			Score(squad, ann, 210, 220);
			var config = DataService.GetConfig();
			var request = new SprintEventPublishModel { Slug = config.Slug, Title = config.Title, StartDate = config.StartDate, UniqueIdentifier = config.EventId };
			request.Objectives = DataService.GetObjectives().Select(x => DataService.GetObjectiveStandings(x.Id)).ToList();

			// Wait blocks until the post completes, so the read-back below sees it.
			TenpinResultsWebAPI.PostAsync(request, "SprintData/PostSprintData").Wait();

			var posted = (JObject)Posted("SprintData/PostSprintData").Last;
			Assert.Equal("Spring Open", (string)posted["Title"]);
			Assert.Equal(config.EventId, (Guid)posted["UniqueIdentifier"]);
			var bowler = posted["Objectives"][0]["Bowlers"][0];
			Assert.Equal("Ann Test", (string)bowler["BowlerName"]);
			// 210+220 = 430 scratch with no handicap.
			Assert.Equal(430, (int)bowler["Total"]);
			Assert.Equal(2, ((JArray)bowler["Games"]).Count);
		}
	}
}
