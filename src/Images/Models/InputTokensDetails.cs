using System.Text.Json.Serialization;

namespace OpenAI.TalvoVio.Images.Models;

/// <summary>
///     Breakdown of tokens used in the input.
/// </summary>
public sealed record InputTokensDetails(
    /// <summary>
    ///     Number of image tokens.
    /// </summary>
    [property: JsonPropertyName("image_tokens")]
    int ImageTokens,
    /// <summary>
    ///     Number of text tokens.
    /// </summary>
    [property: JsonPropertyName("text_tokens")]
    int TextTokens,
    /// <summary>
    ///     Number of audio tokens.
    /// </summary>
    [property: JsonPropertyName("audio_tokens")]
    int AudioTokens
);
