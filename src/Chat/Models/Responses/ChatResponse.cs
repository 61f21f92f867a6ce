using OpenAI.TalvoVio.Chat.Models.Api;

namespace OpenAI.TalvoVio.Chat.Models.Responses;

/// <summary>
/// A response from an AI model, or one streamed piece of it.
/// </summary>
/// <param name="Details">The response as the API returned it; <see cref="ChatResponseExtensions.GetResponseText" /> reads its text.</param>
/// <param name="TokensUsage">Token usage and its cost, or null when the model has no configured price or the response carries no usage.</param>
/// <param name="FunctionCalls">The function calls the model asked for.</param>
public sealed record ChatResponse(
    ChatResponseDetails Details,
    TokensUsage? TokensUsage,
    IReadOnlyList<ResponsesFunctionToolCall> FunctionCalls);
