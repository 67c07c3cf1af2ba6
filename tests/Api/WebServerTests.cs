#if !NET48
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using Helpers;
using ImageClassifierForm.WebServerCode;
using Models.Configuration;
using Newtonsoft.Json.Linq;

namespace ImageClassifier.Tests.Api;

/// <summary>The REST API, started from WebServer itself on a loopback port the settings file names.</summary>
public class WebServerTests
{
    private static async Task<(WebServer Server, HttpClient Client)> StartAsync()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var settings = new SettingsRoot
        {
            AdvancedSettings = [new AdvancedSettings { APIPortNumber = port, MinimumSessions = 1, MaximumSessions = 2 }],
            FolderPaths = [new FolderPathSettings()],
            FilePaths = [new FilePathSettings()],
            ClassificationLabels = TestMedia.Labels(),
        };
        Assert.True(SettingsHelper.SaveApplicationSettings(string.Empty, settings).status);

        var server = new WebServer(port);
        Assert.True(await server.StartAsync());
        return (server, new HttpClient { BaseAddress = new Uri($"http://localhost:{port}") });
    }

    private static async Task<JObject> Json(HttpResponseMessage response)
    {
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return JObject.Parse(await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Root_SaysRunning_AndStopAsyncStopsTheServer()
    {
        var (server, client) = await StartAsync();

        Assert.Equal("running", (string)(await Json(await client.GetAsync("/")))["status"]);

        await server.StopAsync();
        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync("/"));
        await server.DisposeAsync();
    }

    [Fact]
    public async Task Stats_ReportsThePool()
    {
        var (server, client) = await StartAsync();
        await using var _ = server;

        await client.PostAsync("/analyze", new ByteArrayContent(TestMedia.Png(128, 128, 128)));
        var stats = await Json(await client.GetAsync("/stats"));

        Assert.Equal((1, 1L, 0L), ((int)stats["totalSessions"], (long)stats["totalProcessed"], (long)stats["inFlight"]));
    }

    [Fact]
    public async Task Analyze_ReadsAFormFieldOrARawBody_WithTheRequestHeadersOrTheirDefaults()
    {
        var (server, client) = await StartAsync();
        await using var _ = server;

        var form = new MultipartFormDataContent { { new ByteArrayContent(TestMedia.Png(255, 0, 0)), "image", "red.png" } };
        var request = new HttpRequestMessage(HttpMethod.Post, "/analyze") { Content = form };
        request.Headers.Add("X-Filename", "red.png");
        request.Headers.Add("X-Request-Id", "request-42");
        var flagged = await Json(await client.SendAsync(request));

        var raw = new ByteArrayContent(TestMedia.Png(128, 128, 128));
        raw.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
        var clear = await Json(await client.PostAsync("/analyze", raw));

        Assert.Equal(("red", 100, "red.png", "request-42"), ((string)flagged["topPrediction"], (int)flagged["confidence"], (string)flagged["imageFileName"], (string)flagged["uniqueIdentifier"]));
        Assert.Equal("red", (string)flagged["results"][0]["label"]);
        Assert.Equal(("Safe/Clear", "No filename was specified by the original request"), ((string)clear["topPrediction"], (string)clear["imageFileName"]));
        Assert.True(Guid.TryParse((string)clear["uniqueIdentifier"], out var _));
    }

    [Fact]
    public async Task Analyze_RefusesAnEmptyBody()
    {
        var (server, client) = await StartAsync();
        await using var _ = server;

        var response = await client.PostAsync("/analyze", new ByteArrayContent([]));

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal("Empty image body.", (string)JObject.Parse(await response.Content.ReadAsStringAsync())["error"]);
    }
}
#endif
