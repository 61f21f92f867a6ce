using System.Text.Json;
using System.Text.Json.Serialization;
using OpenAI.TalvoVio.Chat.Enums;

namespace OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// Writes a file as the Responses API's <c>input_file</c> object, its data sent as a data URL.
/// Files are only sent, never read.
/// </summary>
internal sealed class FileContentConverter : JsonConverter<FileContent>
{
    public override FileContent Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => throw new NotSupportedException($"{nameof(FileContent)} cannot be deserialized.");

    public override void Write(Utf8JsonWriter writer, FileContent value, JsonSerializerOptions options)
    {
        if (value is not FileContentBase64 file)
            throw new NotSupportedException($"Unsupported file content: {value.GetType().Name}");

        writer.WriteStartObject();
        writer.WriteString("type", ContentType.File.GetEnumDescription());
        writer.WriteString("filename", file.FileName);
        writer.WriteString("file_data", $"data:{file.MimeType.GetEnumDescription()};base64,{file.Data}");
        writer.WriteEndObject();
    }
}
