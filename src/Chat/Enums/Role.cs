namespace OpenAI.TalvoVio.Chat.Enums;

using System.ComponentModel;

/// <summary>
/// Represents the role of a participant in a chat session.
/// </summary>
public enum Role
{
    /// <summary>
    /// Represents a user actor in the chat.
    /// </summary>
    [Description("user")]
    User,

    /// <summary>
    /// Represents an AI actor in the chat.
    /// </summary>
    [Description("assistant")]
    Assistant,

    /// <summary>
    /// Represents a system actor in the chat.
    /// </summary>
    [Description("system")]
    System,

    /// <summary>
    /// Represents a developer actor that can set behaviour of the model.
    /// </summary>
    [Description("developer")]
    Developer
}
