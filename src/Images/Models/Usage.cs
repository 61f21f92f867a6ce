using System.Text.Json.Serialization;

namespace OpenAI.TalvoVio.Images.Models;

/// <summary>
///     Token usage information.
/// </summary>
public sealed record Usage(
    /// <summary>
    ///     Number of tokens used in the input.
    /// </summary>
    [property: JsonPropertyName("input_tokens")]
    int InputTokens,
    /// <summary>
    ///     Detailed breakdown of input token usage.
    /// </summary>
    [property: JsonPropertyName("input_tokens_details")]
    InputTokensDetails InputTokensDetails,
    /// <summary>
    ///     Number of tokens used in the output.
    /// </summary>
    [property: JsonPropertyName("output_tokens")]
    int OutputTokens,
    /// <summary>
    ///     Detailed breakdown of output token usage.
    /// </summary>
    [property: JsonPropertyName("output_tokens_details")]
    OutputTokensDetails OutputTokensDetails,
    /// <summary>
    ///     Total number of tokens used.
    /// </summary>
    [property: JsonPropertyName("total_tokens")]
    int TotalTokens
);
