using System.Threading;
using System.Threading.Tasks;

using OpenAI.TalvoVio.ImageGeneration.Enums;
using OpenAI.TalvoVio.ImageGeneration.Models;

namespace OpenAI.TalvoVio.ImageGeneration.Services
{
    /// <summary>
    /// Provides methods for generating images using the OpenAI API.
    /// </summary>
    public interface IImageService
    {
        /// <summary>
        /// Generates an image based on the provided prompt asynchronously.
        /// </summary>
        /// <param name="prompt">The prompt to generate the image from.</param>
        /// <param name="quality">The quality of the generated image.</param>
        /// <param name="size">The size of the generated image.</param>
        /// <param name="cancellationToken">The cancellation token to cancel the operation if necessary.</param>
        /// <returns>A task representing the asynchronous operation. The task result contains the generated image response.</returns>
        Task<ImageGenerationResponse> GenerateAsync(string prompt, ImageQuality quality = ImageQuality.Standard, ImageSize size = ImageSize._1024x1024, CancellationToken cancellationToken = default);
    }
}
