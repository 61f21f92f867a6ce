namespace OpenAI.TalvoVio.Chat.Enums;

using System.ComponentModel;

/// <summary>
/// Represents a input content type.
/// </summary>
public enum ContentType
{
    /// <summary>
    /// Content type: <c>input_text</c>
    /// </summary>
    [Description("input_text")]
    Text,

    /// <summary>
    /// Content type: <c>input_image</c>
    /// </summary>
    [Description("input_image")]
    Image,

    /// <summary>
    /// Content type: <c>input_file</c>
    /// </summary>
    [Description("input_file")]
    File,
}
