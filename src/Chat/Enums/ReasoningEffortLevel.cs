namespace OpenAI.TalvoVio.Chat.Enums;

using System.ComponentModel;

/// <summary>
/// Represents reasoning effort level.
/// </summary>
public enum ReasoningEffortLevel
{
    /// <summary>
    /// No reasoning, will output just message.
    /// </summary>
    [Description("none")]
    None,

    /// <summary>
    /// Low reasoning.
    /// </summary>
    [Description("low")]
    Low,

    /// <summary>
    /// Medium reasoning.
    /// </summary>
    [Description("medium")]
    Medium,

    /// <summary>
    /// High reasoning.
    /// </summary>
    [Description("high")]
    High,

    /// <summary>
    /// Extra high reasoning.
    /// </summary>
    [Description("xhigh")]
    XHigh
}
