namespace OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// Represents a text part of an input message.
/// </summary>
/// <param name="Text">The text.</param>
public sealed record TextContent(string Text) : Content;
