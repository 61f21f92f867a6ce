namespace OpenAI.TalvoVio.Images.Services;

using System.Threading;
using System.Threading.Tasks;
using OpenAI.TalvoVio.Images.Models;

/// <summary>
/// Interface for AI image generation clients that enable image creation with AI models.
/// </summary>
public interface IImageClient
{
    /// <summary>
    /// Asynchronously generates image based on model based on textInput.
    /// </summary>
    /// <param name="imageRequest">The image generation request parameters.</param>
    /// <param name="cancellationToken">Optional cancellation token to cancel the request. Note that the operation
    /// may still complete and incur charges even if cancelled, depending on when the
    /// cancellation is requested.</param>
    /// <returns>An <see cref="ImageResponse"/> containing the generated image data and metadata.</returns>
    Task<ImageResponse> GenerateAsync(
        ImageRequest imageRequest,
        CancellationToken cancellationToken = default);
}
