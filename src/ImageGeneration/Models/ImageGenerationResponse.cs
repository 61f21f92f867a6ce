using System;

namespace OpenAI.TalvoVio.ImageGeneration.Models
{
    /// <summary>
    /// Represents the response object containing information about a generated image.
    /// </summary>
    /// <param name="Url">The URL of the generated image.</param>
    /// <param name="RevisedPrompt">The revised prompt used to generate the image.</param>
    /// <param name="CreatedAt">The timestamp of when the image was created.</param>
    public sealed record ImageGenerationResponse(string Url, string RevisedPrompt, DateTimeOffset CreatedAt);
}
