/*
 * Holds one chat response's details as an immutable positional record, with only Id and Object
 * required and every other property nullable, while parts of varying shape stay as raw JsonElement
 * values.
 */
using System.Text.Json;

using OpenAI.TalvoVio.Chat.Models.Api;

namespace OpenAI.TalvoVio.Chat.Models.Responses;

/// <summary>
/// Record equality compares the list and dictionary properties by reference, so two instances
/// holding equal but separately built collections are not equal.
/// </summary>
public sealed record ChatResponseDetails(
    string Id,
    string Object,
    long? CreatedAt,
    string? Status,
    bool? Background,
    ResponsesBilling? Billing,
    long? CompletedAt,
    ResponsesError? Error,
    decimal? FrequencyPenalty,
    ResponsesIncompleteDetails? IncompleteDetails,
    string? Instructions,
    int? MaxOutputTokens,
    int? MaxToolCalls,
    string? Model,
    JsonElement? Moderation,
    IReadOnlyList<ResponsesOutputItem>? Output,
    string? OutputText,
    bool? ParallelToolCalls,
    decimal? PresencePenalty,
    string? PreviousResponseId,
    string? PromptCacheKey,
    string? PromptCacheRetention,
    ResponsesReasoning? Reasoning,
    string? SafetyIdentifier,
    string? ServiceTier,
    bool? Store,
    decimal? Temperature,
    ResponsesText? Text,
    JsonElement? ToolChoice,
    IReadOnlyList<JsonElement>? Tools,
    int? TopLogprobs,
    decimal? TopP,
    string? Truncation,
    ResponsesUsage? Usage,
    string? User,
    IReadOnlyDictionary<string, JsonElement>? Metadata);
