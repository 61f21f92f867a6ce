using OpenAI.TalvoVio.Images.Models;

namespace OpenAI.TalvoVio.Images.Mappers;

/// <summary>
///     Extension methods for mapping API responses to simplified models.
/// </summary>
internal static class ResponseMapperExtensions
{
    /// <summary>
    ///     Converts an ApiResponse to a simplified ImageResponse.
    /// </summary>
    /// <param name="apiResponse">The original API response</param>
    /// <returns>A simplified ImageResponse</returns>
    internal static ImageResponse ToImageResponse(this ApiResponse apiResponse)
    {
        // Extract URL from the first data item
        string url = apiResponse.Data[0].Url;

        // Decode base64 image if present
        byte[]? imageBytes = apiResponse.Data[0].Base64 != null
            ? Convert.FromBase64String(apiResponse.Data[0].Base64!)
            : null;

        // Only the first data item is mapped, so the reply must hold at least one. Base64 is
        // decoded to raw bytes here, so a malformed string fails with a FormatException before any
        // result is built.
        return new ImageResponse(
            Url: url,
            RevisedPrompt: apiResponse.Data[0].RevisedPrompt,
            Base64: imageBytes,
            CreatedAt: apiResponse.CreatedAt,
            Background: apiResponse.Background,
            OutputFormat: apiResponse.OutputFormat,
            Quality: apiResponse.Quality,
            Size: apiResponse.Size,
            Usage: apiResponse.Usage
        );
    }
}
