using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace OpenAI.TalvoVio.ImageGeneration.Models
{
    /// <summary>
    /// Represents the data structure containing information about a generated image.
    /// </summary>
    /// <param name="RevisedPrompt">The revised prompt used to generate the image.</param>
    /// <param name="Url">The URL of the generated image.</param>
    internal sealed record Data([property: JsonPropertyName("revised_prompt")] string RevisedPrompt, [property: JsonPropertyName("url")] string Url);

    /// <summary>
    /// Represents the response object containing information about multiple generated images.
    /// </summary>
    /// <param name="Created">The timestamp of when the images were created.</param>
    /// <param name="Data">A list of <see cref="Data"/> objects representing the generated images.</param>
    internal sealed record ImageResponse([property: JsonPropertyName("created")] long Created, [property: JsonPropertyName("data")] IReadOnlyList<Data> Data);
}
