/*
 * Carries the cached input-token count read from the JSON cached_tokens field.
 */
using System.Text.Json.Serialization;

namespace OpenAI.TalvoVio.Chat.Models;

public sealed record InputTokensDetails(
    [property: JsonPropertyName("cached_tokens")] int CachedTokens);
