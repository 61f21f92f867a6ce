/*
 * Covers how the library is registered and configured: the default base URL and Bearer header,
 * validation of the configuration both at registration and at a later Configure call, clients that
 * cannot be used until Configure, URL building, and MIME type lookups. Each HTTP test goes through
 * FakeApi, which registers the library under its named HttpClient and records what was sent.
 */
using System.Net;
using OpenAI.TalvoVio.Chat.AIModels;
using OpenAI.TalvoVio.Chat.Enums;
using OpenAI.TalvoVio.Chat.Models.Requests;
using OpenAI.TalvoVio.Chat.Models.Responses;
using OpenAI.TalvoVio.Exceptions;
using OpenAI.TalvoVio.OpenAIMedia;
using ChatRole = OpenAI.TalvoVio.Chat.Enums.Role;

namespace OpenAI.TalvoVio.Tests;

public class OpenAIMediaTests
{
    /// <summary>
    /// A minimal valid request, built fresh on each call.
    /// </summary>
    private static ChatRequest Question() => new(Gpt4o.Instance, [new Input(ChatRole.User, [new TextContent("Hi")])]);

    [Fact]
    public async Task Registering_with_an_api_key_gives_working_clients_on_the_default_base_url()
    {
        var api = new FakeApi((HttpStatusCode.OK, FakeApi.Response(FakeApi.Message("Hello"))));
        var service = api.Register(new OpenAIMediaConfiguration { ApiKey = "sk-test" }, null);

        var response = await service.ChatClient.GetResponseAsync(Question());

        Assert.Equal("Hello", response.GetResponseText());
        // With no base URL given, requests go to the public OpenAI endpoint.
        Assert.Equal("https://api.openai.com/v1/responses", api.Requests[0].Request.RequestUri!.ToString());
        Assert.Equal("Bearer sk-test", api.Requests[0].Request.Headers.Authorization!.ToString());
        Assert.NotNull(service.ImageClient);
    }

    [Fact]
    public void An_invalid_configuration_is_reported_field_by_field_in_one_exception()
    {
        // A blank key, with Azure enabled but no endpoint or deployment, fails three checks at
        // once.
        var invalid = new OpenAIMediaConfiguration { ApiKey = " ", UseAzureOpenAI = true };

        var atRegistration = Assert.Throws<ValidationException>(() => new FakeApi().Register(invalid, null));
        // Register succeeds here with a valid configuration; the error comes from the later
        // Configure call.
        var atConfigure = Assert.Throws<ValidationException>(() => new FakeApi().Register().Configure(invalid));

        foreach (var exception in new[] { atRegistration, atConfigure })
        {
            Assert.Equal(["ApiKey", "AzureOpenAIDeploymentName", "AzureOpenAIEndpoint"], exception.Errors.Keys.Order());
            // The message lists each error as the field name, a colon and the error text.
            Assert.Contains("AzureOpenAIEndpoint: AzureOpenAIEndpoint must be configured when Azure OpenAI is enabled.", exception.Message);
        }
    }

    [Fact]
    public async Task A_client_used_before_Configure_throws_and_works_after_it()
    {
        var api = new FakeApi((HttpStatusCode.OK, FakeApi.Response(FakeApi.Message("Hello"))));
        // A null configuration still registers; the service exists but cannot be used yet.
        var service = api.Register((OpenAIMediaConfiguration?)null, null);

        // The failing call sends nothing, since the queued reply is still there for the call after
        // Configure, which becomes Requests[0].
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.ChatClient.GetResponseAsync(Question()));

        service.Configure(new OpenAIMediaConfiguration { ApiKey = "sk-later", OpenAIBaseUrl = "https://proxy.test/base/" });
        await service.ChatClient.GetResponseAsync(Question());
        // A base URL that contains a path keeps that path before v1.
        Assert.Equal("https://proxy.test/base/v1/responses", api.Requests[0].Request.RequestUri!.ToString());
        Assert.Equal("Bearer sk-later", api.Requests[0].Request.Headers.Authorization!.ToString());
    }

    [Fact]
    public void BuildApiUrl_joins_its_segments_with_single_slashes()
    {
        // Leading and trailing slashes on each segment are trimmed, so the segments are joined
        // with exactly one slash.
        Assert.Equal("https://api.test/v1/images/generations", Helpers.BuildApiUrl("https://api.test", "/v1/", "images/generations/"));
        // The fourth argument adds an openai segment before the version, as in the Azure URL.
        Assert.Equal("https://x.test/openai/v1/responses", Helpers.BuildApiUrl("https://x.test/", "v1", "/responses", true));
    }

    [Fact]
    public void BuildApiUrl_reports_every_bad_input_in_one_exception()
    {
        var blank = Assert.Throws<ApiUrlValidationException>(() => Helpers.BuildApiUrl(" ", "", "responses"));
        // A blank provider URL and an empty version are both reported, keyed by parameter name.
        Assert.Equal(["providerUrl", "version"], blank.Errors.Keys.Order());
        Assert.StartsWith("API URL configuration is invalid:", blank.Message);

        var relative = Assert.Throws<ApiUrlValidationException>(() => Helpers.BuildApiUrl("api/test", "v1", " "));
        // A relative URL is rejected, and the blank resource path adds its own error to the same
        // exception.
        Assert.Equal("ProviderUrl 'api/test' is not a valid absolute URI.", relative.Errors["providerUrl"]);
        Assert.True(relative.Errors.ContainsKey("resourcePath"));
    }

    [Fact]
    public void Mime_types_map_known_values_and_reject_others()
    {
        Assert.Equal(ImageMimeType.Webp, "image/webp".GetImageMimeType());
        Assert.Equal(FileMimeType.Docx, "application/vnd.openxmlformats-officedocument.wordprocessingml.document".GetFileMimeType());
        // Matching is exact and case-sensitive, so uppercase PNG is rejected.
        Assert.Throws<ArgumentException>(() => "image/PNG".GetImageMimeType());
        Assert.Throws<ArgumentException>(() => "application/zip".GetFileMimeType());
    }
}
