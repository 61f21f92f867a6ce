using OpenAI.TalvoVio.Chat.Models.Pricing;

namespace OpenAI.TalvoVio.OpenAIMedia;

/// <summary>
/// Contains the configurable properties for OpenAI media services.
/// </summary>
public sealed class OpenAIMediaOptions
{
    /// <summary>
    /// The default API version used when no version is specified.
    /// </summary>
    private const string DEFAULT_VERSION = "v1";

    /// <summary>
    /// The default responses endpoint used when no override is specified in options or configuration.
    /// </summary>
    private const string DEFAULT_RESPONSES_ENDPOINT = "responses";

    /// <summary>
    /// The default endpoint path for image generation operations.
    /// </summary>
    private const string DEFAULT_IMAGE_GENERATIONS_ENDPOINT = "images/generations";

    /// <summary>
    /// The default timeout applied to the HTTP client when no override is specified in options or configuration.
    /// </summary>
    private static readonly TimeSpan DEFAULT_HTTP_CLIENT_TIMEOUT = TimeSpan.FromMinutes(3);

    /// <summary>
    /// Backing field for <see cref="Version" />.
    /// </summary>
    private string? _version;

    /// <summary>
    /// Backing field for <see cref="ResponsesEndpoint" />.
    /// </summary>
    private string? _responsesEndpoint;

    /// <summary>
    /// Backing field for <see cref="ImageGenerationsEndpoint" />.
    /// </summary>
    private string? _imageGenerationsEndpoint;

    /// <summary>
    /// Backing field for <see cref="HttpClientTimeout" />.
    /// </summary>
    private TimeSpan? _httpClientTimeout;

    /// <summary>Gets or sets the pricing of the models.</summary>
    public List<ModelPricing> ModelsPricing { get; set; } = [];

    /// <summary>
    /// Gets or sets the API version to use for requests.
    /// Defaults to "v1" if not specified.
    /// </summary>
    public string Version
    {
        // A blank or whitespace value falls back to the default, so the getter never returns
        // blank. The setter stores the value as given, including any slashes, which BuildApiUrl
        // trims.
        get => !string.IsNullOrWhiteSpace(_version) ? _version : DEFAULT_VERSION;
        set => _version = value;
    }

    /// <summary>
    /// Gets or sets the responses endpoint path.
    /// Defaults to "responses" if not specified.
    /// </summary>
    public string ResponsesEndpoint
    {
        // Setting an empty string restores "responses" rather than producing an empty path
        // segment.
        get => !string.IsNullOrWhiteSpace(_responsesEndpoint) ? _responsesEndpoint : DEFAULT_RESPONSES_ENDPOINT;
        set => _responsesEndpoint = value;
    }

    /// <summary>
    /// Gets or sets the endpoint path for image generation operations.
    /// Defaults to "images/generations" if not specified.
    /// </summary>
    public string ImageGenerationsEndpoint
    {
        get => !string.IsNullOrWhiteSpace(_imageGenerationsEndpoint) ? _imageGenerationsEndpoint : DEFAULT_IMAGE_GENERATIONS_ENDPOINT;
        set => _imageGenerationsEndpoint = value;
    }

    /// <summary>
    /// Gets or sets the timeout duration for the <see cref="HttpClient" /> used to invoke the API.
    /// Defaults to <see cref="DEFAULT_HTTP_CLIENT_TIMEOUT" /> if not specified.
    /// </summary>
    public TimeSpan HttpClientTimeout
    {
        // The nullable backing field makes the default apply until a value is set. An explicitly
        // set value, zero included, is returned as is with no fallback.
        get => _httpClientTimeout ?? DEFAULT_HTTP_CLIENT_TIMEOUT;
        set => _httpClientTimeout = value;
    }
}
