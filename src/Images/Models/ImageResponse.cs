namespace OpenAI.TalvoVio.Images.Models;

/// <summary>
///     A generated image and the details the API returned with it.
/// </summary>
/// <param name="Url">The URL of the image, when the API returned one.</param>
/// <param name="RevisedPrompt">The prompt the model used, when it rewrote the request's prompt.</param>
/// <param name="Base64">The image bytes, decoded from the API's base64 data, when it returned them.</param>
/// <param name="CreatedAt">The Unix time, in seconds, when the image was created.</param>
/// <param name="Background">The background of the image.</param>
/// <param name="OutputFormat">The file format of the image.</param>
/// <param name="Quality">The quality of the image.</param>
/// <param name="Size">The size of the image.</param>
/// <param name="Usage">Token usage of the request, for the models that report it.</param>
public sealed record ImageResponse(
    string? Url,
    string? RevisedPrompt,
    byte[]? Base64,
    long CreatedAt,
    string? Background,
    string? OutputFormat,
    string? Quality,
    string? Size,
    Usage? Usage);
