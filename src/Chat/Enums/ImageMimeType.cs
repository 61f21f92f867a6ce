namespace OpenAI.TalvoVio.Chat.Enums;

using System.ComponentModel;

/// <summary>
/// Represents the image MIME type.
/// </summary>
public enum ImageMimeType
{
    /// <summary>
    /// MIME type: <c>image/png</c>
    /// </summary>
    [Description("image/png")]
    Png,

    /// <summary>
    /// MIME type: <c>image/jpeg</c>
    /// </summary>
    [Description("image/jpeg")]
    Jpeg,

    /// <summary>
    /// MIME type: <c>image/webp</c>
    /// </summary>
    [Description("image/webp")]
    Webp,

    /// <summary>
    /// MIME type: <c>image/gif</c>
    /// </summary>
    [Description("image/gif")]
    Gif
}
