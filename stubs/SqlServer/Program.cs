// Stands in for Microsoft SQL Server: a TDS 7.4 front over PostgreSQL for running the project here.
// Microsoft.Data.SqlClient (and EF Core over it) connect to this program as to SQL Server; each statement they send
// is rewritten from T-SQL and run on PostgreSQL, one PostgreSQL connection per client connection.
//
// Settings: the listening port is the first argument or SQLSERVER_STANDIN_PORT (default 14330, on 127.0.0.1);
// PostgreSQL is at PGHOST (127.0.0.1) : PGPORT (5432), database PGDATABASE (default: the one the client names at
// login); the client's login name and password are passed on. SQLSERVER_STANDIN_LOG=1 logs each statement to stderr.
using System.Net;
using System.Net.Sockets;
using SqlServerStandIn;

static string? Env(string name) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : null;

var settings = new Settings(
    Port: int.Parse(args.Length > 0 ? args[0] : Env("SQLSERVER_STANDIN_PORT") ?? "14330"),
    PgHost: Env("PGHOST") ?? "127.0.0.1",
    PgPort: int.Parse(Env("PGPORT") ?? "5432"),
    PgDatabase: Env("PGDATABASE"),
    Verbose: Env("SQLSERVER_STANDIN_LOG") is "1" or "true");

var listener = new TcpListener(IPAddress.Loopback, settings.Port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{settings.Port}, PostgreSQL at " +
                  $"{settings.PgHost}:{settings.PgPort}/{settings.PgDatabase ?? "<login database>"}");

for (var id = 1; ; id++)
{
    var client = listener.AcceptTcpClient();
    client.NoDelay = true;
    var session = new Session(client.GetStream(), settings, id);
    new Thread(session.Run) { IsBackground = true, Name = $"tds-{id}" }.Start();
}
