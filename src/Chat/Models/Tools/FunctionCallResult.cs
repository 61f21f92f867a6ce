namespace OpenAI.TalvoVio.Chat.Models.Tools;

/// <summary>
/// Represents the result of a function call the model asked for, sent back to it.
/// </summary>
/// <param name="CallId">The call id of the model's function call.</param>
/// <param name="Result">The output of the function.</param>
public sealed record FunctionCallResult(string CallId, string Result);
