// Replacement for the game's levels server (the add_lvl.php and get_level.php scripts behind
// WebLevelsRequest.urlBase). It listens on 127.0.0.1 (port: first argument, default 8085) and keeps
// the levels in memory while it runs. The game reaches it as its HTTP proxy (HTTP_PROXY), so the
// requests keep the game's own URL.
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

ConcurrentDictionary<string, string> levels = new ConcurrentDictionary<string, string>();
WebApplication app = WebApplication.Create();

// Stores DATA under the user ID and level number.
app.MapPost("/Bbl/GetSet/add_lvl.php", (HttpRequest request) =>
{
    IFormCollection form = request.Form;
    levels[form["ID"] + "/" + form["LVL"]] = form["DATA"];
    return "level " + form["LVL"] + " saved for user " + form["ID"];
});

// Returns the stored level as a JSON string field, [{"DATA":"level"}], or [] when there is none.
app.MapPost("/Bbl/GetSet/get_level.php", (HttpRequest request) =>
{
    IFormCollection form = request.Form;
    string data;
    return levels.TryGetValue(form["ID"] + "/" + form["LVL"], out data) ? JsonSerializer.Serialize(new[] { new { DATA = data } }) : "[]";
});

app.Run("http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8085"));
