namespace OpenAI.TalvoVio.Chat.Models.Requests;

using OpenAI.TalvoVio.Chat.Enums;

/// <summary>
/// Represents an image provided inline to a request.
/// </summary>
/// <param name="Data">The base64 encoded image.</param>
/// <param name="MimeType">The media type of the image.</param>
/// <param name="Detail">The detail level the model looks at the image with.</param>
public sealed record ImageContent(string Data, ImageMimeType MimeType = ImageMimeType.Png, Detail Detail = Detail.Auto) : Content;
