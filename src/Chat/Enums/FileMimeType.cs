namespace OpenAI.TalvoVio.Chat.Enums;

using System.ComponentModel;

/// <summary>
/// Represents a file MIME type.
/// </summary>
public enum FileMimeType
{
    /// <summary>
    /// MIME type: <c>application/pdf</c>
    /// </summary>
    [Description("application/pdf")]
    Pdf,

    /// <summary>
    /// MIME type: <c>text/plain</c>
    /// </summary>
    [Description("text/plain")]
    Text,

    /// <summary>
    /// MIME type: <c>text/markdown</c>
    /// </summary>
    [Description("text/markdown")]
    Markdown,

    /// <summary>
    /// MIME type: <c>text/html</c>
    /// </summary>
    [Description("text/html")]
    Html,

    /// <summary>
    /// MIME type: <c>application/json</c>
    /// </summary>
    [Description("application/json")]
    Json,

    /// <summary>
    /// MIME type: <c>text/csv</c>
    /// </summary>
    [Description("text/csv")]
    Csv,

    /// <summary>
    /// MIME type: <c>text/tsv</c>
    /// </summary>
    [Description("text/tsv")]
    Tsv,

    /// <summary>
    /// MIME type: <c>application/xml</c>
    /// </summary>
    [Description("application/xml")]
    Xml,

    /// <summary>
    /// MIME type: <c>text/xml</c>
    /// </summary>
    [Description("text/xml")]
    TextXml,

    /// <summary>
    /// MIME type: <c>application/rtf</c>
    /// </summary>
    [Description("application/rtf")]
    Rtf,

    /// <summary>
    /// MIME type: <c>application/msword</c>
    /// </summary>
    [Description("application/msword")]
    Doc,

    /// <summary>
    /// MIME type: <c>application/vnd.openxmlformats-officedocument.wordprocessingml.document</c>
    /// </summary>
    [Description("application/vnd.openxmlformats-officedocument.wordprocessingml.document")]
    Docx,

    /// <summary>
    /// MIME type: <c>application/vnd.ms-excel</c>
    /// </summary>
    [Description("application/vnd.ms-excel")]
    Xls,

    /// <summary>
    /// MIME type: <c>application/vnd.openxmlformats-officedocument.spreadsheetml.sheet</c>
    /// </summary>
    [Description("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")]
    Xlsx,

    /// <summary>
    /// MIME type: <c>application/vnd.ms-powerpoint</c>
    /// </summary>
    [Description("application/vnd.ms-powerpoint")]
    Ppt,

    /// <summary>
    /// MIME type: <c>application/vnd.openxmlformats-officedocument.presentationml.presentation</c>
    /// </summary>
    [Description("application/vnd.openxmlformats-officedocument.presentationml.presentation")]
    Pptx,

    /// <summary>
    /// MIME type: <c>application/vnd.oasis.opendocument.text</c>
    /// </summary>
    [Description("application/vnd.oasis.opendocument.text")]
    Odt,

    /// <summary>
    /// MIME type: <c>application/vnd.oasis.opendocument.spreadsheet</c>
    /// </summary>
    [Description("application/vnd.oasis.opendocument.spreadsheet")]
    Ods
}
