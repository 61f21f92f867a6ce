namespace OpenAI.TalvoVio.Chat.Models.Api;

/// <summary>
/// The reasoning settings the response was made with.
/// </summary>
public sealed record ResponsesReasoning(string? Effort, string? Summary);
