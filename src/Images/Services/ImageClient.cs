/*
 * Sends image-generation requests to the configured API and turns each reply into an ImageResponse
 * or an exception. GenerateAsync validates the request and builds the URL from the base URL (read
 * through the configuration accessor) plus the version and endpoint from the options. It then
 * builds a dictionary body and posts it as JSON with an optional bearer token. Base URL and API
 * key are read through the accessor on every request, so configuration changes apply to the next
 * call. A successful body is deserialized and mapped, a 404 reports the reason and URL, and other
 * failures report a message extracted from the error body.
 */
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using OpenAI.TalvoVio.Exceptions;
using OpenAI.TalvoVio.Images.Mappers;
using OpenAI.TalvoVio.Images.Models;
using OpenAI.TalvoVio.OpenAIMedia;

namespace OpenAI.TalvoVio.Images.Services;

/// <summary>
/// Represents an HTTP client specifically designed for interacting with the OpenAI API
/// and facilitating HTTP requests, responses, and analysis of API output.
/// </summary>
internal sealed class ImageClient : IImageClient
{
    private readonly HttpClient _httpClient;
    private readonly OpenAIMediaOptions _options;
    private readonly ILogger<ImageClient> _logger;
    /// <summary>
    /// Invoked on each request rather than once in the constructor, so the base URL and API key
    /// always reflect the current configuration.
    /// </summary>
    private readonly Func<OpenAIMediaConfiguration> _configurationAccessor;

    /// <summary>
    /// Initializes a new image generation client that sends requests to the configured OpenAI API.
    /// </summary>
    public ImageClient(
        HttpClient httpClient,
        OpenAIMediaOptions options,
        ILogger<ImageClient> logger,
        Func<OpenAIMediaConfiguration> configurationAccessor)
    {
        _httpClient = httpClient;
        _options = options;
        _logger = logger;
        _configurationAccessor = configurationAccessor;
    }

    /// <summary>
    /// Generates an image based on the provided request parameters.
    /// </summary>
    /// <param name="request">The request containing the prompt and generation options.</param>
    /// <param name="cancellationToken">The cancellation token to cancel the operation.</param>
    /// <returns>The image generation response.</returns>
    /// <exception cref="ArgumentNullException">Request is null.</exception>
    /// <exception cref="ValidationException">Request validation fails.</exception>
    /// <exception cref="InvalidDataException">The response could not be deserialized.</exception>
    /// <exception cref="OpenAiException">API request fails.</exception>
    public async Task<ImageResponse> GenerateAsync(ImageRequest request, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(request);
        // Validation and the base URL check both run before any HTTP message is created, so an
        // invalid request or configuration never reaches the network.
        request.EnsureValid();

        var requestUrl = Helpers.BuildApiUrl(
            GetRequiredBaseUrl(),
            _options.Version,
            _options.ImageGenerationsEndpoint,
            false);
        var requestBody = CreateRequestBody(request);

        using var httpRequest = CreateJsonPostRequest(requestUrl, requestBody);
        using var response = await _httpClient.SendAsync(httpRequest, cancellationToken);

        // The body is read before the status check because both the success and error paths need
        // its text.
        var responseContent = await response.Content.ReadAsStringAsync(cancellationToken);

        if (response.IsSuccessStatusCode)
        {
            try
            {
                // Deserialize yields null for a literal JSON null body. That case and malformed
                // JSON both surface as InvalidDataException carrying the raw content.
                var apiResponse = JsonSerializer.Deserialize<ApiResponse>(responseContent)
                    ?? throw new InvalidDataException(
                        $"OpenAI API response is invalid: {responseContent}. The response could not be deserialized.");

                return apiResponse.ToImageResponse();
            }
            catch (JsonException exception)
            {
                throw new InvalidDataException(
                    $"OpenAI API response is invalid: {responseContent}. The response could not be deserialized.",
                    exception);
            }
        }

        // A 404 is reported with the reason phrase and the full request URL, and its body is not
        // parsed.
        if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
        {
            _logger.LogError(response.ReasonPhrase + ": " + requestUrl);
            throw new OpenAiException(response.ReasonPhrase + ": " + requestUrl);
        }

        // Any other non-success status is logged and thrown using the message extracted from the
        // response body.
        var parsedResponse = Helpers.GetOpenAIErrorMessageFromResponseContent(responseContent);

        _logger.LogError(parsedResponse);
        throw new OpenAiException("OpenAI API error: " + parsedResponse);
    }

    internal static Dictionary<string, object> CreateRequestBody(ImageRequest request)
    {
        // "n" is fixed at 1, so each call requests exactly one image regardless of the request
        // contents.
        var requestBody = new Dictionary<string, object>
        {
            ["prompt"] = request.Prompt,
            ["model"] = request.Model.ModelId,
            ["quality"] = request.Quality,
            ["size"] = request.Size,
            ["n"] = 1
        };
        // Only the DallE3 model combined with the Bytes format adds "response_format": "b64_json".
        // Any other model or format leaves the key out of the body entirely.
        if (request.Model.ModelId == AiModels.DallE3.Id &&
            request.ResponseFormat == AiModels.DallE3.ResponseFormat.Bytes)
        {
            requestBody.Add("response_format", "b64_json");
        }
        return requestBody;
    }

    private HttpRequestMessage CreateJsonPostRequest(string requestUrl, object requestBody)
    {
        var httpRequest = new HttpRequestMessage(HttpMethod.Post, requestUrl)
        {
            Content = new StringContent(
                JsonSerializer.Serialize(requestBody),
                Encoding.UTF8,
                "application/json")
        };

        var apiKey = _configurationAccessor().ApiKey;
        // A null, empty or whitespace key sends the request without an Authorization header
        // instead of failing.
        if (!string.IsNullOrWhiteSpace(apiKey))
        {
            httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
        }

        return httpRequest;
    }

    private string GetRequiredBaseUrl()
    {
        var baseUrl = _configurationAccessor().OpenAIBaseUrl;
        if (string.IsNullOrWhiteSpace(baseUrl))
        {
            // A missing base URL is reported as a ValidationException keyed "BaseUrl", the same
            // exception type used for request validation.
            throw new ValidationException(
                new Dictionary<string, string> { ["BaseUrl"] = "BaseUrl must be configured." });
        }

        return baseUrl;
    }
}
