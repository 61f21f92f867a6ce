namespace OpenAI.TalvoVio.Chat.Models.Api;

/// <summary>
/// Why the response is incomplete, for example <c>max_output_tokens</c>.
/// </summary>
public sealed record ResponsesIncompleteDetails(string? Reason);
