using System.Text.Json.Serialization;

namespace OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// Represents the content portion of an input message.
/// Currently limited to local file uploads (e.g. PDF documents).
/// </summary>
[JsonConverter(typeof(ContentConverter))]
public abstract record Content;
