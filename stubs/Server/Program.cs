// Replacement for the app's real back end (not to be had here). It answers every command of the
// core's *ApiCommand classes at the addresses of SettingUriData (POST /api/public, POST /api/private,
// web socket /socket) and the map's GET /directions, on in-memory state seeded from seed.json.
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace ValnoRo.Server
{
    public static class Program
    {
        /// <summary>
        /// Header (and socket cookie) that carries the token, as SettingUriData.SecureHeader.
        /// </summary>
        public const string SecureHeader = "X-Access-Token";

        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// Builds and starts the server on the given address (e.g. http://127.0.0.1:0 for a free
        /// port; read the bound address from app.Urls). Stop it with StopAsync / DisposeAsync.
        /// </summary>
        public static async Task<WebApplication> StartAsync(string url, string seedPath = null)
        {
            var app = Build(new[] { "--urls", url }, seedPath);
            await app.StartAsync();
            return app;
        }

        public static WebApplication Build(string[] args, string seedPath = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);

            var state = new ServerState(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            // Readable by a host that starts the server in-process (tests): app.Services.GetService(typeof(ServerState)).
            builder.Services.AddSingleton(state);
            var app = builder.Build();
            foreach (var callout in state.Get("callouts"))
            {
                Handlers.CalloutHandlers.Recount(state, callout);
            }

            var hub = new SocketHub(state);
            var dispatcher = new Dispatcher(state, hub);
            hub.Dispatcher = dispatcher;

            app.UseWebSockets();

            app.MapPost("/api/public", context => Answer(context, dispatcher, true));
            app.MapPost("/api/private", context => Answer(context, dispatcher, false));
            app.Map("/socket", hub.Accept);
            app.MapGet("/directions", (string origin, string destination, string waypoints) =>
            {
                var route = Directions.Route(origin, destination, waypoints);
                return route == null
                    ? Results.BadRequest()
                    : Results.Text(route.ToString(Formatting.None), "application/json");
            });

            return app;
        }

        /// <summary>
        /// Always HTTP 200 with the envelope: the outcome is in its status, as the app reads it (an
        /// HTTP error would count as "server not reached" and queue offline commands).
        /// </summary>
        static async Task Answer(HttpContext context, Dispatcher dispatcher, bool isPublic)
        {
            string body;
            using (var reader = new StreamReader(context.Request.Body))
            {
                body = await reader.ReadToEndAsync();
            }

            var token = context.Request.Headers[SecureHeader].ToString();
            var answer = dispatcher.Handle(body, isPublic, string.IsNullOrEmpty(token) ? null : token);
            context.Response.ContentType = "application/json; charset=utf-8";
            await context.Response.WriteAsync(answer);
        }
    }
}
