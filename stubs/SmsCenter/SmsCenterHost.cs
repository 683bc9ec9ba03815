// SmsCenter: a stand-in for the remote SMS centre web service; see Program.cs. This file: the host and the centre.
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace SmsCenter;

/// <summary>Settings of the stand-in. Port 0 takes a free port (read it back from the host's Urls).</summary>
public record SmsCenterOptions(int Port = 5090, string Username = "demo", string Password = "demo", int Balance = 100000);

/// <summary>
/// The SMS centre stand-in: one POST endpoint (any path, e.g. /webservice/) for SOAP 1.1 RPC/encoded calls.
/// status (every answer): 0 done, 1 wrong username or password, 2 invalid parameter
///   (bad number, empty text, unknown identifier), 3 not enough credit.
/// send_results (per recipient): 0 accepted, 2 invalid number, 3 not enough credit, 5 duplicate (check_duplicate).
/// sendStatus(es): 0 no such message, 1 queued, 2 sent. An accepted message is queued; once its
///   send time (send_time, 0 = now) has come, the next status query or list finds it sent.
/// Price per message: 150 rials for Persian (non-ASCII) text, 100 for Latin; balance = starting balance less the
///   prices of the messages held.
/// </summary>
public static class SmsCenterHost
{
    public static WebApplication Build(SmsCenterOptions options)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.UseUrls($"http://127.0.0.1:{options.Port}");
        var app = builder.Build();
        var center = new Center(options);
        app.Run(async ctx =>
        {
            if (!HttpMethods.IsPost(ctx.Request.Method))
            {
                await ctx.Response.WriteAsync("SMS centre stand-in: POST SOAP 1.1 RPC/encoded requests here.\n");
                return;
            }
            (int code, string xml) answer;
            try { answer = center.Handle(await XDocument.LoadAsync(ctx.Request.Body, LoadOptions.None, ctx.RequestAborted)); }
            catch (XmlException e) { answer = (500, Center.Fault("Client", "Malformed XML: " + e.Message)); }
            ctx.Response.StatusCode = answer.code;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            await ctx.Response.WriteAsync(answer.xml);
        });
        return app;
    }
}

sealed class Center(SmsCenterOptions o)
{
    const string Ns = "http://mihansmscenter.ir/webservice/", Number = "30005090";
    const int PriceFa = 150, PriceEn = 100;
    // The operations the example and the tests call.
    static readonly string[] Operations = ["send", "multiSend", "checkSendStatus", "multiCheckSendStatus", "getSentMessages", "accountInfo"];

    sealed class Sms(int id, string to, string from, string text, int time, int price)
    {
        public int Id = id, Time = time, Price = price, Status = 1;
        public string To = to, From = from, Text = text;
    }

    readonly List<Sms> sent = [];


    static int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    int Balance => o.Balance - sent.Sum(m => m.Price);

    public (int, string) Handle(XDocument doc)
    {
        var body = doc.Root?.Elements().FirstOrDefault(e => e.Name.LocalName == "Body");
        var call = body?.Elements().FirstOrDefault(e => e.Attribute("id") == null);
        if (body == null || call == null || !Operations.Contains(call.Name.LocalName))
            return (500, Fault("Client", $"Unknown operation '{call?.Name.LocalName}'"));
        var op = call.Name.LocalName;
        var p = new Params(body, call);
        lock (sent)
        {
            if (p.Str("username") != o.Username || p.Str("password") != o.Password)
                return (200, Answer(op, ("status", 1), ("status_message", "Wrong username or password")));
            return (200, op switch
            {
                "send" => Send(p),
                "multiSend" => MultiSend(p),
                "checkSendStatus" => CheckSendStatus(p),
                "multiCheckSendStatus" => Answer(op, ("status", 0), ("sendStatuses", p.Ints("identifiers").Select(StatusOf).ToArray()), ("status_message", "OK")),
                "getSentMessages" => List(op, sent.Where(m => m.Id > p.Int("fromId"))),
                _ => AccountInfo(),
            });
        }
    }

    string Send(Params p)
    {
        if (string.IsNullOrEmpty(p.Str("message"))) return Answer("send", ("status", 2), ("status_message", "Empty message"));
        var (result, id) = Accept(p.Str("to"), p.Str("from"), p.Str("message")!, p.Int("send_time"), p.Bool("check_duplicate"));
        return Answer("send", ("status", result), ("identifier", id), ("status_message", Describe(result)));
    }

    string MultiSend(Params p)
    {
        var to = p.Strs("to");
        if (to.Length == 0 || string.IsNullOrEmpty(p.Str("message")))
            return Answer("multiSend", ("status", 2), ("status_message", "No recipients or empty message"));
        var r = to.Select(t => Accept(t, p.Str("from"), p.Str("message")!, p.Int("send_time"), p.Bool("check_duplicate"))).ToArray();
        return Sent("multiSend", r);
    }

    string Sent(string op, (int result, int id)[] r) => Answer(op,
        ("status", r.Any(x => x.result == 0) ? 0 : r[0].result),
        ("send_results", r.Select(x => x.result).ToArray()), ("identifiers", r.Select(x => x.id).ToArray()),
        ("status_message", $"{r.Count(x => x.result == 0)} of {r.Length} accepted"));

    (int, int) Accept(string? to, string? from, string text, int sendTime, bool checkDuplicate)
    {
        if (!IsNumber(to)) return (2, 0);
        if (checkDuplicate && sent.Any(m => m.To == to && m.Text == text)) return (5, 0);
        var price = text.Any(c => c > 127) ? PriceFa : PriceEn;
        if (price > Balance) return (3, 0);
        var m = new Sms(sent.Count + 1, to!, string.IsNullOrEmpty(from) ? Number : from, text, sendTime > 0 ? sendTime : Now, price);
        sent.Add(m);
        return (0, m.Id);
    }

    string CheckSendStatus(Params p)
    {
        var s = StatusOf(p.Int("identifier"));
        return Answer("checkSendStatus", ("status", s == 0 ? 2 : 0), ("sendStatus", s), ("status_message", s == 0 ? "Unknown identifier" : "OK"));
    }

    Sms? Find(int id) => id >= 1 && id <= sent.Count ? Advance(sent[id - 1]) : null;
    static Sms Advance(Sms m) { if (m.Status == 1 && m.Time <= Now) m.Status = 2; return m; }
    int StatusOf(int id) => Find(id)?.Status ?? 0;

    string List(string op, IEnumerable<Sms> list)
    {
        var a = list.Select(Advance).ToArray();
        return Answer(op, ("status", 0), ("status_message", "OK"), ("count", a.Length), ("messages", a));
    }

    string AccountInfo() => Answer("accountInfo", ("status", 0), ("status_message", "OK"),
        ("balance", Balance), ("remaining_sms", Balance / PriceFa), ("level", "stand-in"),
        ("sms_price_fa", PriceFa), ("sms_price_en", PriceEn), ("sms_price_named_fa", PriceFa), ("sms_price_named_en", PriceEn),
        ("sms_price_named", PriceFa), ("received_sms", 0), ("sent_sms", sent.Count), ("recieve_url", ""),
        ("sms_numbers", new[] { Number }), ("service_status", "active"), ("last_message_id", sent.Count));

    static bool IsNumber(string? s) => s is { Length: >= 5 and <= 15 } && s.TrimStart('+').All(char.IsAsciiDigit);
    static string Describe(int result) => result switch
    {
        0 => "Queued", 2 => "Invalid number", 3 => "Not enough credit", _ => "Duplicate message",
    };

    // Writing the answer: a SOAP 1.1 envelope, body <ns1:{op}Response> with SOAP-encoded parts.
    static string Answer(string op, params (string Name, object? Value)[] parts) =>
        Envelope($"<ns1:{op}Response>{string.Concat(parts.Select(x => Part(x.Name, x.Value)))}</ns1:{op}Response>");

    static string Part(string name, object? v) => v switch
    {
        int i => $"<{name} xsi:type=\"xsd:int\">{i}</{name}>",
        string s => $"<{name} xsi:type=\"xsd:string\">{SecurityElement.Escape(s)}</{name}>",
        int[] a => Array(name, "xsd:int", a.Select(i => Part("item", i))),
        string[] a => Array(name, "xsd:string", a.Select(s => Part("item", s))),
        Sms[] a => Array(name, "ns1:message", a.Select(m => "<item xsi:type=\"ns1:message\">" + Part("messageId", m.Id) +
            Part("to", m.To) + Part("from", m.From) + Part("message", m.Text) + Part("timestamp", m.Time) + "</item>")),
        _ => $"<{name} xsi:nil=\"true\"/>",
    };

    static string Array(string name, string type, IEnumerable<string> items)
    {
        var l = items.ToList();
        return $"<{name} xsi:type=\"SOAP-ENC:Array\" SOAP-ENC:arrayType=\"{type}[{l.Count}]\">{string.Concat(l)}</{name}>";
    }

    public static string Fault(string code, string text) =>
        Envelope($"<SOAP-ENV:Fault><faultcode>SOAP-ENV:{code}</faultcode><faultstring>{SecurityElement.Escape(text)}</faultstring></SOAP-ENV:Fault>");

    static string Envelope(string body) =>
        "<?xml version=\"1.0\" encoding=\"utf-8\"?><SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
        "xmlns:SOAP-ENC=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" " +
        $"xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:ns1=\"{Ns}\">" +
        $"<SOAP-ENV:Body SOAP-ENV:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">{body}</SOAP-ENV:Body></SOAP-ENV:Envelope>";

    // Reading the call: parts are children of the operation element; arrays may sit apart in the Body (href="#id").
    sealed class Params(XElement body, XElement call)
    {
        XElement? Get(string name)
        {
            var e = call.Elements().FirstOrDefault(x => x.Name.LocalName == name);
            var href = (string?)e?.Attribute("href");
            return href == null ? e : body.Descendants().FirstOrDefault(x => (string?)x.Attribute("id") == href.TrimStart('#'));
        }
        public string? Str(string name) => Get(name) is { } e && (string?)e.Attribute(XName.Get("nil", "http://www.w3.org/2001/XMLSchema-instance")) != "true" ? e.Value : null;
        public int Int(string name) => int.TryParse(Str(name), out var v) ? v : 0;
        public bool Bool(string name) => Str(name) is "true" or "1";
        public string[] Strs(string name) => Get(name)?.Elements().Select(x => x.Value).ToArray() ?? [];
        public int[] Ints(string name) => Strs(name).Select(s => int.TryParse(s, out var v) ? v : 0).ToArray();
    }
}
