/*
 * Starts the SMS centre host on port 0, so the system picks a free port, and calls it through the
 * generated SOAP client over a plain BasicHttpBinding. xUnit creates a new instance of the class
 * for each test, so every test gets its own host and client from InitializeAsync. DisposeAsync
 * aborts the client before it disposes the host.
 */
using System.ServiceModel;
using Microsoft.AspNetCore.Builder;
using SmsCenter;
using SmsWebservice;
using Xunit;

namespace Valbero.WINTAP.Tests;

// Drives the generated SMS centre client against the stand-in (stubs/SmsCenter), started in-process on a free port.
public class SmsClientTests : IAsyncLifetime
{
    private WebApplication center = null!;
    private smswebserviceWSDLPortTypeClient client = null!;

    public async Task InitializeAsync()
    {
        center = SmsCenterHost.Build(new SmsCenterOptions(Port: 0, Username: "demo", Password: "demo"));
        await center.StartAsync();
        // The endpoint is read from the running host, because the port is known only after
        // StartAsync.
        client = new smswebserviceWSDLPortTypeClient(new BasicHttpBinding(), new EndpointAddress(center.Urls.First() + "/webservice/"));
    }

    public async Task DisposeAsync()
    {
        client.Abort();
        await center.DisposeAsync();
    }

    [Fact]
    public void Send_then_status_then_sent_list()
    {
        // Status 0 is success, and the new message id comes back through an out parameter.
        var status = client.send("demo", "demo", "09121234567", "", "Hello", 0, false, "", out var id, out _);
        Assert.Equal(0, status);
        Assert.True(id > 0);

        Assert.Equal(0, client.checkSendStatus("demo", "demo", id, out var sendStatus, out _));
        Assert.Equal(2, sendStatus); // sent

        // Each test has a new host, so the sent list holds only the one message.
        Assert.Equal(0, client.getSentMessages("demo", "demo", 0, out _, out var count, out var messages));
        Assert.Equal(1, count);
        var m = Assert.Single(messages);
        Assert.Equal((id, "09121234567", "Hello"), (m.messageId, m.to, m.message1));
    }

    [Fact]
    public void Wrong_password_gets_the_centres_error_status()
    {
        // A wrong password gives status 1, no id and a non-empty message.
        var status = client.send("demo", "wrong", "09121234567", "", "Hello", 0, false, "", out var id, out var message);
        Assert.Equal(1, status);
        Assert.Equal(0, id);
        Assert.False(string.IsNullOrEmpty(message));
    }
}
