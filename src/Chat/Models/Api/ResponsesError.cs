namespace OpenAI.TalvoVio.Chat.Models.Api;

/// <summary>
/// The error that made the response fail.
/// </summary>
public sealed record ResponsesError(string? Code, string? Message);
