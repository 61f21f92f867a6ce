using System.Text.Json;
using System.Text.Json.Serialization;
using OpenAI.TalvoVio.Chat.Enums;

namespace OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// Writes a message part as the Responses API's <c>input_text</c> or <c>input_image</c> object,
/// and hands a file over to <see cref="FileContentConverter" />. Contents are only sent, never read.
/// </summary>
internal sealed class ContentConverter : JsonConverter<Content>
{
    public override Content Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => throw new NotSupportedException($"{nameof(Content)} cannot be deserialized.");

    public override void Write(Utf8JsonWriter writer, Content value, JsonSerializerOptions options)
    {
        switch (value)
        {
            case TextContent text:
                writer.WriteStartObject();
                writer.WriteString("type", ContentType.Text.GetEnumDescription());
                writer.WriteString("text", text.Text);
                writer.WriteEndObject();
                break;
            case ImageContent image:
                writer.WriteStartObject();
                writer.WriteString("type", ContentType.Image.GetEnumDescription());
                writer.WriteString("image_url", $"data:{image.MimeType.GetEnumDescription()};base64,{image.Data}");
                writer.WriteString("detail", image.Detail.GetEnumDescription());
                writer.WriteEndObject();
                break;
            case FileContent file:
                JsonSerializer.Serialize(writer, file, options);
                break;
            default:
                throw new NotSupportedException($"Unsupported content: {value.GetType().Name}");
        }
    }
}
