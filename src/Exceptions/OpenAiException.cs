namespace OpenAI.TalvoVio.Exceptions;

/// <summary>
///     Represents an OpenAI-specific exception.
/// </summary>
/// <param name="message">The error message</param>
[Serializable]
public sealed class OpenAiException(string message) : Exception(message);
