/*
 * Deserialization shape for a chat response's token counts: the JSON fields prompt_tokens and
 * completion_tokens are read into InputTokens and OutputTokens, alongside the total and detail
 * objects.
 */
using System.Text.Json.Serialization;

namespace OpenAI.TalvoVio.Chat.Models;

internal sealed record Usage(
    [property: JsonPropertyName("prompt_tokens")] int InputTokens,
    [property: JsonPropertyName("completion_tokens")] int OutputTokens,
    [property: JsonPropertyName("total_tokens")] int TotalTokens,
    [property: JsonPropertyName("prompt_tokens_details")] InputTokensDetails InputTokensDetails,
    [property: JsonPropertyName("completion_tokens_details")] CompletionTokensDetails CompletionTokensDetails);
