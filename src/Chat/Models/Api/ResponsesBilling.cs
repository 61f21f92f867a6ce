namespace OpenAI.TalvoVio.Chat.Models.Api;

/// <summary>
/// Who is billed for the response.
/// </summary>
public sealed record ResponsesBilling(string? Payer);
