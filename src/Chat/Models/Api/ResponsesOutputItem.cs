namespace OpenAI.TalvoVio.Chat.Models.Api;

/// <summary>
/// One item of the response's output: a <c>message</c> holds its Content, a <c>function_call</c>
/// its CallId, Name and Arguments.
/// </summary>
public sealed record ResponsesOutputItem(
    string Type,
    string? Id,
    string? Status,
    IReadOnlyList<ResponsesContentItem>? Content,
    string? CallId,
    string? Name,
    string? Arguments);
