/*
 * Maps a JSON object's role, content and refusal fields; a field absent from the JSON leaves its
 * string null.
 */
using System.Text.Json.Serialization;

namespace OpenAI.TalvoVio.Chat.Models;

internal sealed record Delta(
    [property: JsonPropertyName("role")] string? Role,
    [property: JsonPropertyName("content")] string? Content,
    [property: JsonPropertyName("refusal")] string? Refusal);
