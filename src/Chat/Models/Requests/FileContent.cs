using OpenAI.TalvoVio.Chat.Enums;
using System.Text.Json.Serialization;

namespace OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// Marker type for file content payloads.
/// </summary>
[JsonConverter(typeof(FileContentConverter))]
public abstract record FileContent : Content;

/// <summary>
/// Represents the contents of a file that can be provided inline to a request.
/// </summary>
public sealed record FileContentBase64 : FileContent
{
    /// <param name="data">The string encoded contents of the inline file.</param>
    /// <param name="mimeType">The media type of the file.</param>
    /// <param name="fileName">File name of the inline asset.</param>
    public FileContentBase64(string data, FileMimeType mimeType = FileMimeType.Pdf, string fileName = "file.pdf")
    {
        // Both checks throw ArgumentException at construction, so a created instance always has
        // non-blank data and name.
        ArgumentException.ThrowIfNullOrWhiteSpace(data);
        ArgumentException.ThrowIfNullOrWhiteSpace(fileName);
        // Data is stored as given, with no check that it is valid base64.
        Data = data;
        MimeType = mimeType;
        // The defaults describe a PDF, so a caller passing another MimeType should also pass a
        // matching file name.
        FileName = fileName;
    }

    public string Data { get; }

    public FileMimeType MimeType { get; }

    public string FileName { get; }
}
