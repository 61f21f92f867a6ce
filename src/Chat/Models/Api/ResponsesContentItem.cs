namespace OpenAI.TalvoVio.Chat.Models.Api;

/// <summary>
/// One part of an output message; an <c>output_text</c> part holds Text.
/// </summary>
public sealed record ResponsesContentItem(string Type, string? Text);
