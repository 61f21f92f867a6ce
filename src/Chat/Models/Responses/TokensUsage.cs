namespace OpenAI.TalvoVio.Chat.Models.Responses;

/// <summary>
/// Represents token usage information as well as the calculated cost of the operation.
/// </summary>
public sealed record TokensUsage(
    int UncachedInputTokens,
    int CachedInputTokens,
    int OutputTokens,
    int TotalTokens,
    decimal UncachedInputTokensCost,
    decimal CachedInputTokensCost,
    decimal OutputTokensCost,
    decimal TotalCost);
