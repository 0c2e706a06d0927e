// A stand-in for the game's online score server: keeps the posted results in memory while it runs,
// and answers the best twenty, lowest time first, as "name time" joined with '!'.
var results = new List<(string name, int time)>();
var app = WebApplication.Create(args);
app.MapPost("/setrezbubble.php", (HttpRequest request) => {
	lock (results) results.Add((request.Form["name"], int.Parse(request.Form["rezz"])));
});
app.MapPost("/getrezbubble.php", () => {
	lock (results) return string.Join("!", results.OrderBy(r => r.time).Take(20).Select(r => r.name + " " + r.time));
});
app.Run();
