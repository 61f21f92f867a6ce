/*
 * Immutable record holding a function tool call's ids, name and argument string.
 */
namespace OpenAI.TalvoVio.Chat.Models.Api;

public sealed record ResponsesFunctionToolCall(string Id, string CallId, string Name, string Arguments);
