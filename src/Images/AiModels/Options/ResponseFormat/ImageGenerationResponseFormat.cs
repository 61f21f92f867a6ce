namespace OpenAI.TalvoVio.Images.AiModels.Options.ResponseFormat;

/// <summary>
/// Provides common response formats.
/// </summary>
public class ImageGenerationResponseFormat : ResponseFormatOptions
{
    /// <summary>
    /// url
    /// </summary>
    public string Url => "url";

    /// <summary>
    /// bytes
    /// </summary>
    public string Bytes =>"bytes";

    /// <summary>
    /// Gets all supported constants.
    /// </summary>
    public override string[] All => [Url, Bytes];
}
