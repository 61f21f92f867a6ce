/*
 * Pairs a Role with a sequence of Content parts as one message.
 */
using OpenAI.TalvoVio.Chat.Enums;

namespace OpenAI.TalvoVio.Chat.Models;

public sealed record Message(Role Role, IEnumerable<Content> Contents);
