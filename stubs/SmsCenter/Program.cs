// SmsCenter: a stand-in for the remote SMS centre web service (SOAP 1.1, RPC/encoded,
// namespace http://mihansmscenter.ir/webservice/) that SmsWebservice.smswebserviceWSDLPortTypeClient
// talks to. It exists for running and testing that client here, without the real centre:
// it keeps the messages it is sent in memory and answers from what it holds.
//
// Settings (command line "--name value" or environment SMSCENTER_NAME):
//   port (5090), username (demo), password (demo), balance (100000: starting credit, in rials).
// Example: dotnet run --project stubs/SmsCenter -- --port 5090 --username demo --password demo
using SmsCenter;

var cfg = new ConfigurationBuilder().AddEnvironmentVariables("SMSCENTER_").AddCommandLine(args).Build();
var options = new SmsCenterOptions(
    Port: cfg.GetValue("port", 5090),
    Username: cfg["username"] ?? "demo",
    Password: cfg["password"] ?? "demo",
    Balance: cfg.GetValue("balance", 100000));

var app = SmsCenterHost.Build(options);
await app.StartAsync();
Console.WriteLine($"SMS centre stand-in listening on {string.Join(", ", app.Urls)}/webservice/ (user '{options.Username}')");
await app.WaitForShutdownAsync();
