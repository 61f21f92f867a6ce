/*
 * Reports uncached input, cached input and output token counts with a decimal cost for each, plus
 * totals.
 */
namespace OpenAI.TalvoVio.Chat.Models;

public sealed record TokensUsage(
    int UncachedInputTokens,
    int CachedInputTokens,
    int OutputTokens,
    int TotalTokens,
    decimal UncachedInputTokensCost,
    decimal CachedInputTokensCost,
    decimal OutputTokensCost,
    decimal TotalCost);
