/*
 * Describes one message part as a MessageType, with optional text or image.
 */
using OpenAI.TalvoVio.Chat.Enums;

namespace OpenAI.TalvoVio.Chat.Models;

public sealed record Content(MessageType Type, string? Text = null, ImageContainer? Image = null);
