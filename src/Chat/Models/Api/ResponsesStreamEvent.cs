namespace OpenAI.TalvoVio.Chat.Models.Api;

/// <summary>
/// One server-sent event of a streamed response: <c>response.output_text.delta</c> carries Delta,
/// <c>response.created</c>, <c>response.completed</c> and <c>response.failed</c> carry Response, and
/// <c>error</c> carries Message.
/// </summary>
internal sealed record ResponsesStreamEvent(
    string Type,
    string? Delta,
    Responses.ChatResponseDetails? Response,
    string? Message);
