using System.Text.Json;

namespace OpenAI.TalvoVio.Chat.Models.Api;

/// <summary>
/// The text settings the response was made with; Format is the requested response format.
/// </summary>
public sealed record ResponsesText(JsonElement? Format);
