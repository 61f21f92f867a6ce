using System.Net;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using OpenAI.TalvoVio.OpenAIMedia;

namespace OpenAI.TalvoVio.Tests;

/// <summary>
/// Answers the library's HTTP requests with the given replies, in order, and keeps each request and its JSON body.
/// </summary>
internal sealed class FakeApi(params (HttpStatusCode Status, string Body)[] replies) : HttpMessageHandler
{
    private readonly Queue<(HttpStatusCode Status, string Body)> _replies = new(replies);

    public List<(HttpRequestMessage Request, JsonElement Body)> Requests { get; } = [];

    public JsonElement LastBody => Requests[^1].Body;

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var body = await request.Content!.ReadAsStringAsync(cancellationToken);
        Requests.Add((request, JsonDocument.Parse(body).RootElement.Clone()));
        var (status, content) = _replies.Dequeue();
        return new HttpResponseMessage(status) { Content = new StringContent(content, Encoding.UTF8, "application/json") };
    }

    /// <summary>
    /// Registers the library as a program does, with this handler under its named HttpClient, and resolves the service.
    /// </summary>
    public OpenAIMediaService Register(OpenAIMediaConfiguration? configuration, Action<OpenAIMediaOptions>? options = null)
    {
        var services = new ServiceCollection();
        services.AddOpenAIMedia(configuration, options);
        services.AddHttpClient("OpenAIMediaService").ConfigurePrimaryHttpMessageHandler(() => this);
        return services.BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<OpenAIMediaService>();
    }

    public OpenAIMediaService Register(Action<OpenAIMediaOptions>? options = null) =>
        Register(new OpenAIMediaConfiguration { ApiKey = "test-key", OpenAIBaseUrl = "https://api.test/" }, options);

    /// <summary>
    /// A Responses API reply whose output holds the given items.
    /// </summary>
    public static string Response(string output, string usage = "null") =>
        $$"""{"id":"resp_1","object":"response","created_at":1700000000,"status":"completed","model":"gpt-4o","output":[{{output}}],"usage":{{usage}}}""";

    public static string Message(string text) =>
        $$"""{"type":"message","id":"msg_1","status":"completed","role":"assistant","content":[{"type":"output_text","text":"{{text}}"}]}""";
}
