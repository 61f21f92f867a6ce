namespace OpenAI.TalvoVio.Chat.Enums;

using System.ComponentModel;

/// <summary>
/// Represents the detail level for input content.
/// </summary>
public enum Detail
{
    /// <summary>
    /// Automatically select the appropriate detail level based on the content.
    /// </summary>
    [Description("auto")]
    Auto,

    /// <summary>
    /// Use a low detail level, which may result in faster processing times.
    /// </summary>
    [Description("low")]
    Low,

    /// <summary>
    /// Use a high detail level, which may provide more comprehensive analysis.
    /// </summary>
    [Description("high")]
    High
}
