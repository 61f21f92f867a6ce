namespace OpenAI.TalvoVio.Chat.Models.Api;

/// <summary>
/// The tokens the response used; cached input tokens are counted in InputTokens too.
/// </summary>
public sealed record ResponsesUsage(
    int InputTokens,
    InputTokensDetails InputTokensDetails,
    int OutputTokens,
    int TotalTokens);
