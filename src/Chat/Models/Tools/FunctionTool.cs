using System.Text.Json.Serialization;

namespace OpenAI.TalvoVio.Chat.Models.Tools;

/// <summary>
/// Represents a function the model may ask the caller to run.
/// </summary>
/// <param name="Name">The name of the function, unique among the request's tools.</param>
/// <param name="Description">What the function does, so the model knows when to call it.</param>
/// <param name="Parameters">The JSON schema of the function's arguments.</param>
public sealed record FunctionTool(
    [property: JsonPropertyName("name")] string Name,
    [property: JsonPropertyName("description")] string? Description,
    [property: JsonPropertyName("parameters")] object Parameters) : Tool;
