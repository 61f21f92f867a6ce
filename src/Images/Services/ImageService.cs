/*
 * Posts image-generation requests to one endpoint URL and turns the reply into an ImageResponse.
 * The constructor builds the URL once from the options. GenerateAsync then validates the request,
 * builds the body with CreateRequestBody, posts it as JSON and reads the reply as text. A success
 * reply is deserialized and mapped. Any other status is logged and raised as OpenAiException.
 */
using Microsoft.Extensions.Logging;
using OpenAI.TalvoVio.Exceptions;
using OpenAI.TalvoVio.Images.Mappers;
using OpenAI.TalvoVio.Images.Models;
using OpenAI.TalvoVio.OpenAIMedia;
using System.IO;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace OpenAI.TalvoVio.Images.Services;

internal sealed class ImageService : IImageService
{
    private readonly HttpClient _httpClient;
    private readonly OpenAIMediaOptions _options;
    private readonly ILogger<ImageService> _logger;
    private readonly string _requestUrl;

    public ImageService(
        HttpClient httpClient,
        OpenAIMediaOptions options,
        ILogger<ImageService> logger)
    {
        _httpClient = httpClient;
        _options = options;
        _logger = logger;
        // Built once here, so later changes to the options object do not affect requests.
        _requestUrl = Helpers.BuildApiUrl(
            _options.BaseUrl,
            _options.Version,
            _options.ImageGenerationsEndpoint);
    }

    public async Task<ImageResponse> GenerateAsync(
        ImageRequest request,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(request);
        request.EnsureValid();

        var requestBody = CreateRequestBody(request);

        using var response = await _httpClient.PostAsJsonAsync(
            _requestUrl,
            requestBody,
            cancellationToken);

        // Read before the status check so both branches can use it, including inside the exception
        // messages.
        string responseContent = await response.Content.ReadAsStringAsync(cancellationToken);
        if (response.IsSuccessStatusCode)
        {
            try
            {
                // A literal JSON null deserializes to null and gets the same InvalidDataException
                // as malformed JSON.
                var apiResponse = JsonSerializer.Deserialize<ApiResponse>(responseContent)
                    ?? throw new InvalidDataException($"OpenAI API response is invalid: {responseContent}. The response could not be deserialized.");
                return apiResponse.ToImageResponse();
            }
            catch (JsonException ex)
            {
                throw new InvalidDataException($"OpenAI API response is invalid: {responseContent}. The response could not be deserialized.", ex);
            }
        }
        else
        {
            // A 404 reports the reason phrase and URL instead of parsing the body, pointing at a
            // bad base URL, version or endpoint.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                _logger.LogError($"{response.ReasonPhrase}: {_requestUrl}");
                throw new OpenAiException($"{response.ReasonPhrase}: {_requestUrl}");
            }
            else
            {
                string errorMessage = Helpers.GetOpenAIErrorMessageFromResponseContent(responseContent);
                _logger.LogError(errorMessage);
                throw new OpenAiException($"OpenAI API error: {errorMessage}");
            }
        }
    }

    internal static Dictionary<string, object> CreateRequestBody(ImageRequest request)
    {
        // "n" is fixed at 1, so each call asks for a single image.
        var requestBody = new Dictionary<string, object>
        {
            { "prompt", request.Prompt },
            { "model", request.Model.ModelId },
            { "quality", request.Quality },
            { "size", request.Size },
            { "n", 1 }
        };
        return requestBody;
    }
}
