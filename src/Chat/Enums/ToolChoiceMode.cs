namespace OpenAI.TalvoVio.Chat.Enums;

/// <summary>
/// Represents the mode for tool selection in API interactions.
/// </summary>
public enum ToolChoiceMode
{
    /// <summary>
    /// These members carry no Description, unlike the other enums here, so any mapping to a wire
    /// value must handle them separately.
    /// </summary>
    None,
    Auto,
    Required
}
