// Stand-in for the results web service that the program's TenpinResultsWebAPI client calls. It
// listens on 127.0.0.1, answers from a JSON data file (trophy events by slug with their
// qualifiers, members with membership numbers and silver status) and keeps what is posted to it,
// which a GET on the same path reads back. Requests without an ApiKey header are refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TenpinResultsServer
{
	public class ResultsServer
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly JObject data;
		private readonly Dictionary<string, JArray> posted = new Dictionary<string, JArray>(StringComparer.OrdinalIgnoreCase);

		/// <param name="prefix">The address served, such as http://127.0.0.1:5080/api/</param>
		/// <param name="dataFile">The JSON data file: { "events": [...], "members": [...] }</param>
		public ResultsServer(string prefix, string dataFile)
		{
			data = JObject.Parse(File.ReadAllText(dataFile));
			listener.Prefixes.Add(prefix);
		}

		public static void Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("usage: TenpinResultsServer.exe <port> <data.json>");
				return;
			}
			var server = new ResultsServer(string.Format("http://127.0.0.1:{0}/api/", args[0]), args[1]);
			server.Start();
			Console.WriteLine("Serving on http://127.0.0.1:{0}/api/ - press Enter to stop", args[0]);
			Console.ReadLine();
			server.Stop();
		}

		public void Start()
		{
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(x => Answer(context));
			}
		}

		private void Answer(HttpListenerContext context)
		{
			int status = 200;
			string reply;
			try
			{
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				if (string.IsNullOrEmpty(context.Request.Headers["ApiKey"]))
				{
					status = 401;
					reply = "No API key";
				}
				else
					reply = Route(context.Request.HttpMethod, context.Request.Url.AbsolutePath, body, ref status);
			}
			catch (Exception ex)
			{
				status = 500;
				reply = ex.Message;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.StatusCode = status;
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		private string Route(string method, string absolutePath, string body, ref int status)
		{
			string path = absolutePath.Substring(listener.Prefixes.Select(x => new Uri(x).AbsolutePath).First().Length).Trim('/');
			string[] parts = path.Split('/').Select(Uri.UnescapeDataString).ToArray();
			var events = (data["events"] as JArray ?? new JArray()).OfType<JObject>();
			var members = (data["members"] as JArray ?? new JArray()).OfType<JObject>();
			Func<JToken, string, bool> same = (token, text) => string.Equals((string)token, text, StringComparison.OrdinalIgnoreCase);

			if (method == "GET" && parts.Length == 3 && path.StartsWith("Trophy/Events/", StringComparison.OrdinalIgnoreCase))
				return JsonConvert.SerializeObject(events.Where(x => same(x["slug"], parts[2])).Select(x => new { Id = (int)x["id"], Title = (string)x["title"] }));

			if (method == "GET" && parts.Length == 5 && path.StartsWith("Trophy/Qualifiers/", StringComparison.OrdinalIgnoreCase))
			{
				var trophy = events.FirstOrDefault(x => same(x["slug"], parts[2]) && (string)x["id"] == parts[3]);
				var qualifiers = trophy == null ? new List<JObject>() : (trophy["qualifiers"] as JArray ?? new JArray()).OfType<JObject>().OrderBy(x => (int?)x["rank"] ?? int.MaxValue).ToList();
				int count = int.Parse(parts[4]);
				return JsonConvert.SerializeObject(count > 0 ? qualifiers.Take(count) : qualifiers);
			}

			// An empty name leaves empty segments, which the trim above drops: such a lookup finds no member.
			if (method == "POST" && parts.Length <= 4 && path.StartsWith("Utility/SoftwareMembershipLookup", StringComparison.OrdinalIgnoreCase))
			{
				var member = members.FirstOrDefault(x => same(x["firstname"], parts.ElementAtOrDefault(2)) && same(x["surname"], parts.ElementAtOrDefault(3)));
				return member == null ? string.Empty : (string)member["membership"];
			}

			if (method == "POST" && parts.Length == 3 && path.StartsWith("Utility/SoftwareSilverLookup/", StringComparison.OrdinalIgnoreCase))
			{
				var member = members.FirstOrDefault(x => same(x["membership"], parts[2]));
				return member != null && (bool?)member["silver"] == true ? "true" : "false";
			}

			lock (posted)
			{
				JArray list;
				if (!posted.TryGetValue(path, out list))
					posted[path] = list = new JArray();
				if (method == "POST")
				{
					list.Add(JToken.Parse(body));
					return "OK";
				}
				if (method == "GET")
					return list.ToString(Formatting.None);
			}
			status = 404;
			return "Not found";
		}
	}
}
