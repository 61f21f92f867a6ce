using System.ComponentModel;

/// <summary>
/// Represents different roles in a conversation.
/// </summary>
public enum Role
{
    /// <summary>
    /// Represents the user role.
    /// </summary>
    [Description("user")]
    User,

    /// <summary>
    /// Represents the assistant role.
    /// </summary>
    [Description("assistant")]
    Assistant,

    /// <summary>
    /// Represents the system role.
    /// </summary>
    [Description("system")]
    System,

    /// <summary>
    /// Represents the developer role.
    /// </summary>
    [Description("developer")]
    Developer
}
