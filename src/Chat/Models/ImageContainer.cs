using OpenAI.TalvoVio.Chat.Enums;

namespace OpenAI.TalvoVio.Chat.Models;

/// <summary>
/// Unless overridden, Data is read as Base64 with a PNG MIME type.
/// </summary>
public sealed record ImageContainer(
    string Data,
    Source Source = Source.Base64,
    MimeType MimeType = MimeType.Png,
    Detail Detail = Detail.Auto);
