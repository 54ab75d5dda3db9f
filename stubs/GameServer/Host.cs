// Stand-in for the game server (it can't be had here): the web host on loopback. It answers the
// client's PUT /_route.hb and GET /download/<platform>/<version>/<bundle>, whatever Host it names
// (api.game.example:4000), also in proxy form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GameServer
{
	/// <summary>
	/// Starts the server: `dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:4000
	/// [--state folder]`, or in-process with Start.
	/// </summary>
	public static class Host
	{
		#region Constants
		/// <summary>
		/// The client's request path (Define.SERVER.SYMBOL_BASE_URL).
		/// </summary>
		private const string ROUTE_PATH = "/_route.hb";
		/// <summary>
		/// The bundles' path (Define.SERVER.BUNDLE_BASE_URL).
		/// </summary>
		private const string DOWNLOAD_PATH = "/download/";
		#endregion

		#region Start
		/// <summary>
		/// Starts the server in-process on url (e.g. http://127.0.0.1:4000), keeping its users under
		/// stateFolder; dataFolder defaults to the Data folder beside the assembly, and the bundles
		/// come from the client's Data folder, copied beside it as Bundles. Disposing the result
		/// stops it.
		/// </summary>
		public static Running Start(string url, string stateFolder, string dataFolder = null)
		{
			Answers answers;
			WebApplication app = Build(new string[0], stateFolder, dataFolder, false, out answers);
			app.Urls.Add(url);
			app.StartAsync().GetAwaiter().GetResult();
			return new Running(app, answers);
		}

		/// <summary>
		/// The web application: ASP.NET's own arguments (--urls ...) come from args.
		/// </summary>
		public static WebApplication Build(string[] args, string stateFolder, string dataFolder, bool log, out Answers answers)
		{
			WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
			builder.Logging.ClearProviders();
			if (log)
			{
				builder.Logging.AddSimpleConsole(options => options.SingleLine = true);
				builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
			}

			WebApplication app = builder.Build();
			dataFolder = dataFolder ?? Path.Combine(AppContext.BaseDirectory, "Data");
			UserStore users = new UserStore(stateFolder, Path.Combine(dataFolder, "newuser.json"));
			Bundles bundles = new Bundles(Path.Combine(AppContext.BaseDirectory, "Bundles"));
			Answers served = new Answers(dataFolder, bundles, users, app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("GameServer"));

			app.Run(context => Route(context, served, bundles));
			answers = served;
			return app;
		}
		#endregion

		#region Route
		/// <summary>
		/// PUT (or POST) /_route.hb: a framed packet in, the WebResponse JSON out; 400 for a packet
		/// that can't be read. GET /download/...: a bundle's zip. 404 for anything else.
		/// </summary>
		private static async Task Route(HttpContext context, Answers answers, Bundles bundles)
		{
			HttpRequest request = context.Request;
			if (request.Method == HttpMethods.Get && request.Path.StartsWithSegments(DOWNLOAD_PATH.TrimEnd('/')))
			{
				byte[] bundle = bundles.Find(Path.GetFileName(request.Path.Value));
				if (bundle == null)
				{
					context.Response.StatusCode = StatusCodes.Status404NotFound;
					return;
				}
				context.Response.ContentType = "application/octet-stream";
				await context.Response.Body.WriteAsync(bundle);
				return;
			}
			if (request.Path != ROUTE_PATH || (request.Method != HttpMethods.Put && request.Method != HttpMethods.Post))
			{
				context.Response.StatusCode = StatusCodes.Status404NotFound;
				return;
			}

			MemoryStream body = new MemoryStream();
			await request.Body.CopyToAsync(body);
			Packet packet = Packet.Parse(body.ToArray());
			if (packet == null)
			{
				context.Response.StatusCode = StatusCodes.Status400BadRequest;
				return;
			}

			context.Response.ContentType = "application/json; charset=utf-8";
			await context.Response.WriteAsync(answers.Respond(packet));
		}
		#endregion

		/// <summary>
		/// A started server; Dispose stops it.
		/// </summary>
		public class Running : IDisposable
		{
			private WebApplication g_app;
			private readonly Answers g_answers;

			internal Running(WebApplication app, Answers answers)
			{
				g_app = app;
				g_answers = answers;
			}

			/// <summary>
			/// The names of the bodies answered so far ("Initialize_2").
			/// </summary>
			public List<string> Answered
			{
				get { return g_answers.Answered; }
			}

			public void Dispose()
			{
				if (g_app == null) return;
				g_app.StopAsync().GetAwaiter().GetResult();
				((IDisposable)g_app).Dispose();
				g_app = null;
			}
		}
	}
}
