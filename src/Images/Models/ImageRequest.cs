using OpenAI.TalvoVio.Exceptions;
using OpenAI.TalvoVio.Images.AiModels;

namespace OpenAI.TalvoVio.Images.Models;

/// <summary>
///     A request to generate one image.
/// </summary>
/// <param name="Prompt">The text description of the image.</param>
/// <param name="Model">The image model to use.</param>
/// <param name="Size">The image size, one of the model's size options.</param>
/// <param name="Quality">The image quality, one of the model's quality options.</param>
/// <param name="ResponseFormat">How dall-e-3 returns the image, one of <see cref="DallE3.ResponseFormat" />; other models ignore it.</param>
public sealed record ImageRequest(
    string Prompt,
    ImageModel Model,
    string Size,
    string Quality,
    string? ResponseFormat = null)
{
    /// <summary>
    ///     Validates the request before sending it to the OpenAI service.
    /// </summary>
    /// <exception cref="ValidationException">Thrown with every problem found when the request is invalid.</exception>
    public void EnsureValid()
    {
        var errors = new Dictionary<string, string>();

        if (string.IsNullOrWhiteSpace(Prompt))
        {
            errors[nameof(Prompt)] = "A prompt is required to generate an image.";
        }

        if (Model is null)
        {
            errors[nameof(Model)] = "An AI model must be selected for the request.";
        }
        else
        {
            Model.Validate(this, errors);
        }

        if (errors.Count > 0)
        {
            throw new ValidationException(errors);
        }
    }
}
