// Starts the game server stand-in: dotnet run --project stubs/GameServer -- [port] [store file]
using GameServerStandIn;

int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
string store = args.Length > 1 ? args[1] : null;
using var server = new GameServer(port, Path.Combine(AppContext.BaseDirectory, "users.json"), store).Start();
Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
stop.Wait();
