using System.Text.Json.Serialization;

namespace OpenAI.TalvoVio.Images.Models;

/// <summary>
///     The reply of the Images API.
/// </summary>
internal sealed record ApiResponse(
    [property: JsonPropertyName("created")]
    long CreatedAt,
    [property: JsonPropertyName("data")]
    IReadOnlyList<ImageData> Data,
    [property: JsonPropertyName("background")]
    string? Background,
    [property: JsonPropertyName("output_format")]
    string? OutputFormat,
    [property: JsonPropertyName("quality")]
    string? Quality,
    [property: JsonPropertyName("size")]
    string? Size,
    [property: JsonPropertyName("usage")]
    Usage? Usage
);

/// <summary>
///     One generated image: a URL or the base64 encoded image, and the prompt the model used.
/// </summary>
internal sealed record ImageData(
    [property: JsonPropertyName("url")]
    string? Url,
    [property: JsonPropertyName("b64_json")]
    string? Base64,
    [property: JsonPropertyName("revised_prompt")]
    string? RevisedPrompt
);
