// Sends one SMS to two numbers through the SMS centre client (SmsWebservice.smswebserviceWSDLPortTypeClient),
// then checks the send status of what came back, lists the sent messages and reads the account information.
// Start the stand-in first:  dotnet run --project stubs/SmsCenter
// Settings: address = first argument or SMS_ADDRESS (default http://127.0.0.1:5090/webservice/);
//           SMS_USERNAME / SMS_PASSWORD (default demo / demo, the stand-in's defaults).
using System.ServiceModel;
using SmsWebservice;

var address = args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("SMS_ADDRESS") ?? "http://127.0.0.1:5090/webservice/";
var user = Environment.GetEnvironmentVariable("SMS_USERNAME") ?? "demo";
var pass = Environment.GetEnvironmentVariable("SMS_PASSWORD") ?? "demo";

var client = new smswebserviceWSDLPortTypeClient(new BasicHttpBinding(), new EndpointAddress(address));
try
{
    var status = client.multiSend(user, pass, ["09120000001", "09120000002"], "", "Hello from WINTAP", 0, false, "",
        out var results, out var ids, out var message);
    Console.WriteLine($"multiSend: status {status} ({message})");
    if (status != 0) return 1; // e.g. 1: wrong username or password
    Console.WriteLine($"  results [{string.Join(", ", results)}], identifiers [{string.Join(", ", ids)}]");

    status = client.multiCheckSendStatus(user, pass, ids, out var sendStatuses, out message);
    Console.WriteLine($"multiCheckSendStatus: status {status} ({message}), send statuses [{string.Join(", ", sendStatuses)}] (1 queued, 2 sent)");

    status = client.getSentMessages(user, pass, 0, out message, out var count, out var messages);
    Console.WriteLine($"getSentMessages: status {status} ({message}), {count} message(s)");
    foreach (var m in messages)
        Console.WriteLine($"  #{m.messageId} to {m.to} from {m.from} at {DateTimeOffset.FromUnixTimeSeconds(m.timestamp):u}: {m.message1}");

    status = client.accountInfo(user, pass, out message, out var balance, out var remaining, out var level, out var priceFa,
        out var priceEn, out _, out _, out _, out var received, out var sent, out _, out var numbers, out var service, out var lastId);
    Console.WriteLine($"accountInfo: status {status} ({message}), balance {balance}, remaining sms {remaining}, level {level}, " +
        $"price fa/en {priceFa}/{priceEn}, received {received}, sent {sent}, numbers [{string.Join(", ", numbers)}], " +
        $"service {service}, last message id {lastId}");
    client.Close();
    return 0;
}
catch (CommunicationException e)
{
    Console.Error.WriteLine($"Cannot talk to the SMS centre at {address}: {e.Message}");
    client.Abort();
    return 1;
}
