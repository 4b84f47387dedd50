// Stand-in for the company's web service that RemoteDao calls (it can't be had here): a small
// working replacement on 127.0.0.1 that issues bearer tokens for one user and keeps the rows
// received in memory. See the README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

/// <summary>
/// POST /Token takes the password grant for the user it was started with and answers a new
/// token; Insert and Delete take RemoteDao's JSON arrays with that token, keep and print each
/// row, and answer true.
/// </summary>
public class ComtabApi
{
    readonly List<string> tokens = new List<string>();

    public WebApplication App { get; private set; }

    public List<JsonElement> Inserted { get; } = new List<JsonElement>();

    public List<JsonElement> Deleted { get; } = new List<JsonElement>();

    /// <summary>
    /// Runs the service: --urls http://127.0.0.1:PORT --user NAME --password WORD.
    /// </summary>
    public static void Main(string[] args)
    {
        var settings = new ConfigurationBuilder().AddCommandLine(args).Build();
        Start(settings["urls"] ?? "http://127.0.0.1:5080", settings["user"], settings["password"]).App.WaitForShutdown();
    }

    public static ComtabApi Start(string url, string user, string password)
    {
        var api = new ComtabApi();
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        api.App = builder.Build();
        api.App.Urls.Add(url);
        api.App.MapPost("/Token", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            if (form["grant_type"] != "password" || user == null || form["username"] != user || form["password"] != password)
            {
                Console.WriteLine("token refused for " + form["username"]);
                return Results.BadRequest(new Dictionary<string, string> { ["error"] = "invalid_grant" });
            }
            string token = Guid.NewGuid().ToString("N");
            lock (api.tokens)
            {
                api.tokens.Add(token);
            }
            return Results.Json(new Dictionary<string, string> { ["access_token"] = token, ["token_type"] = "bearer" });
        });
        api.App.MapPost("/api/ProductQualityControlLog/Insert", (HttpRequest request, List<JsonElement> rows) => api.Keep(request, rows, api.Inserted, "insert"));
        api.App.MapPut("/api/ProductQualityControlLog/Delete", (HttpRequest request, List<JsonElement> rows) => api.Keep(request, rows, api.Deleted, "delete"));
        api.App.Start();
        return api;
    }

    IResult Keep(HttpRequest request, List<JsonElement> rows, List<JsonElement> kept, string kind)
    {
        lock (tokens)
        {
            if (!tokens.Any(token => request.Headers.Authorization == "Bearer " + token))
            {
                return Results.Unauthorized();
            }
        }
        lock (kept)
        {
            foreach (var row in rows)
            {
                Console.WriteLine(kind + " " + row.GetRawText());
                kept.Add(row);
            }
        }
        return Results.Text("true", "application/json");
    }
}
