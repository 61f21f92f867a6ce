namespace OpenAI.TalvoVio.Images.AiModels.Options.Quality;

/// <summary>
/// Provides common image quality options.
/// </summary>
public class ImageGenerationQuality : QualityOptions
{
    /// <summary>
    /// standard
    /// </summary>
    public string Standard => "standard";

    /// <summary>
    /// hd
    /// </summary>
    public string HD => "hd";

    /// <summary>
    /// Gets all supported constants.
    /// </summary>
    public override string[] All => [Standard, HD];
}
