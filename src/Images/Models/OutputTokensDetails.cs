/*
 * Holds output token counts per modality, read and written through System.Text.Json under
 * snake_case names.
 */
using System.Text.Json.Serialization;

namespace OpenAI.TalvoVio.Images.Models;

/// <summary>
/// Record value equality compares all three counts.
/// </summary>
public sealed record OutputTokensDetails(
    [property: JsonPropertyName("image_tokens")] int ImageTokens,
    [property: JsonPropertyName("text_tokens")] int TextTokens,
    [property: JsonPropertyName("audio_tokens")] int AudioTokens);
