namespace OpenAI.TalvoVio.Chat.Models.Requests;

using OpenAI.TalvoVio.Chat.Enums;

/// <summary>
/// Represents one input message: who speaks and what they send.
/// </summary>
/// <param name="Role">The role of the message's author.</param>
/// <param name="Contents">The parts of the message: text, images and files.</param>
public sealed record Input(Role Role, IReadOnlyList<Content> Contents);
