using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Simpler.Tenpin.Integration
{
	public class ConfigSettings
	{
		public string ApiKey { get; set; }
		public string ApiPassword { get; set; }
	}

	public enum TargetEnvironment
	{
		Live,
		Pilot
	}

	public class TrophyEvent
	{
		public int Id { get; set; }
		public string Title { get; set; }
	}

	public class TrophyQualifier
	{
		public string Firstname { get; set; }
		public string Surname { get; set; }
		public string Membership { get; set; }
		public int? Average { get; set; }
		public int? Rank { get; set; }
		public int Gender { get; set; }
	}

	/// <summary>
	/// Client of the results web service. The base address of each target comes from the
	/// application's appSettings ("TenpinResultsLive", "TenpinResultsPilot"); the API key and
	/// password go with every request as headers.
	/// </summary>
	public static class TenpinResultsWebAPI
	{
		private static ConfigSettings configuration = new ConfigSettings();

		public static TargetEnvironment TARGET { get; set; }

		public static void SetConfiguration(ConfigSettings settings)
		{
			configuration = settings;
		}

		public static List<TrophyEvent> GetTrophyEvents(string slug)
		{
			return JsonConvert.DeserializeObject<List<TrophyEvent>>(CreateClient().DownloadString(Address("Trophy/Events/" + Uri.EscapeDataString(slug))));
		}

		/// <summary>
		/// The qualifiers of a trophy event; a count of 0 returns them all.
		/// </summary>
		public static List<TrophyQualifier> GetTrophyQualifiers(int eventId, string slug, int count)
		{
			return JsonConvert.DeserializeObject<List<TrophyQualifier>>(CreateClient().DownloadString(Address(string.Format("Trophy/Qualifiers/{0}/{1}/{2}", Uri.EscapeDataString(slug), eventId, count))));
		}

		/// <summary>
		/// Posts the body and returns the reply body as text.
		/// </summary>
		public static string PostAndReturnAsync(string body, string path)
		{
			return CreateClient().UploadString(Address(path), body);
		}

		public static Task<string> PostAsync(object model, string path)
		{
			return CreateClient().UploadStringTaskAsync(Address(path), JsonConvert.SerializeObject(model));
		}

		private static Uri Address(string path)
		{
			return new Uri(new Uri(ConfigurationManager.AppSettings["TenpinResults" + TARGET]), path);
		}

		private static WebClient CreateClient()
		{
			var client = new WebClient { Encoding = Encoding.UTF8 };
			client.Headers[HttpRequestHeader.ContentType] = "application/json";
			client.Headers["ApiKey"] = configuration.ApiKey;
			client.Headers["ApiPassword"] = configuration.ApiPassword;
			return client;
		}
	}
}
