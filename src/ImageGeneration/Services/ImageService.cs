using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using OpenAI.TalvoVio.Exceptions;
using OpenAI.TalvoVio.ImageGeneration.Enums;
using OpenAI.TalvoVio.ImageGeneration.Models;
using OpenAI.TalvoVio.OpenAIMedia;
using OpenAI.TalvoVio.Shared;

namespace OpenAI.TalvoVio.ImageGeneration.Services
{
    /// <summary>
    /// Provides functionality for generating images using the OpenAI API.
    /// </summary>
    internal sealed class ImageService : IImageService
    {
        /// <summary>
        /// The HTTP client for making API requests.
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Configuration options for the OpenAI Media client.
        /// </summary>
        private readonly OpenAIMediaOptions _options;

        /// <summary>
        /// The logger for recording service activities.
        /// </summary>
        private readonly ILogger<ImageService> _logger;

        /// <summary>
        /// The endpoint URL for image generation requests.
        /// </summary>
        private readonly string _requestUrl;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageService"/> class.
        /// </summary>
        /// <param name="httpClient">The HTTP client for making API requests.</param>
        /// <param name="options">Configuration options for the OpenAI Media client.</param>
        /// <param name="logger">The logger for recording service activities.</param>
        public ImageService(HttpClient httpClient, OpenAIMediaOptions options, ILogger<ImageService> logger)
        {
            _httpClient = httpClient;
            _options = options;
            _logger = logger;
            // The endpoint URL is built once per instance, so later changes to the options do not
            // affect it.
            _requestUrl = Helpers.BuildApiUrl(_options.BaseUrl, _options.Version, _options.ImageGenerationsEndpoint);
        }

        /// <summary>
        /// Generates an image based on the provided prompt asynchronously.
        /// </summary>
        /// <param name="prompt">The prompt to generate the image from.</param>
        /// <param name="quality">The quality of the generated image.</param>
        /// <param name="size">The size of the generated image.</param>
        /// <param name="cancellationToken">The cancellation token to cancel the operation if necessary.</param>
        /// <returns>A task representing the asynchronous operation. The task result contains the generated image response.</returns>
        public async Task<ImageGenerationResponse> GenerateAsync(
            string prompt,
            ImageQuality quality = ImageQuality.Standard,
            ImageSize size = ImageSize._1024x1024,
            CancellationToken cancellationToken = default)
        {
            // An empty or null prompt is rejected before any request is sent; whitespace-only
            // prompts still pass.
            if (string.IsNullOrEmpty(prompt)) throw new ArgumentException("Prompt cannot be null or empty.", nameof(prompt));

            using HttpResponseMessage response = await _httpClient.PostAsJsonAsync(
                _requestUrl,
                new
                {
                    prompt,
                    model = Helpers.GetEnumDescription(OpenAIModel.DallE3),
                    n = 1,
                    quality = Helpers.GetEnumDescription(quality),
                    size = Helpers.GetEnumDescription(size)
                },
                cancellationToken
            );

            // The body is read before the status check because it is needed both for the success
            // result and for extracting the error message.
            string responseContent = await response.Content.ReadAsStringAsync(cancellationToken);

            if (response.IsSuccessStatusCode)
            {
                try
                {
                    // Deserialize returns null when the body is the JSON literal null, and that
                    // case is reported with the same message as malformed JSON.
                    var imageResponse =
                        JsonSerializer.Deserialize<ImageResponse>(responseContent) ?? throw new InvalidDataException($"OpenAI API response is invalid: {responseContent}. The response could not be deserialized.");

                    // The request asks for exactly one image (n = 1), so only the first entry is
                    // read; an empty data list throws ArgumentOutOfRangeException, which the
                    // JsonException handler does not catch.
                    return new ImageGenerationResponse(
                        imageResponse.Data[0].Url,
                        imageResponse.Data[0].RevisedPrompt,
                        DateTimeOffset.FromUnixTimeSeconds(imageResponse.Created)
                    );
                }
                catch (JsonException exception)
                {
                    // Malformed JSON is rethrown as InvalidDataException with the raw body
                    // included, so callers see one exception type for any unreadable success
                    // response.
                    throw new InvalidDataException($"OpenAI API response is invalid: {responseContent}. The response could not be deserialized.", exception);
                }
            }

            // Any non-success status, including ones with non-JSON bodies, ends here and is logged
            // before being surfaced as OpenAiException.
            string errorMessage = Helpers.GetOpenAIErrorMessageFromResponseContent(responseContent);
            _logger.LogError(errorMessage);
            throw new OpenAiException($"OpenAI API error: {errorMessage}");
        }
    }
}
