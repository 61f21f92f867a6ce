namespace OpenAI.TalvoVio.Images.AiModels.Options.Size;

/// <summary>
/// Provides common image dimension options.
/// </summary>
public class ImageGenerationSize : SizeOptions
{
    /// <summary>
    /// 1024x1024
    /// </summary>
    public string _1024x1024 => "1024x1024";

    /// <summary>
    /// 1024x1792
    /// </summary>
    public string _1024x1792 => "1024x1792";

    /// <summary>
    /// 1792x1024
    /// </summary>
    public string _1792x1024 => "1792x1024";

    /// <summary>
    /// Gets all supported constants.
    /// </summary>
    public override string[] All => [_1024x1024, _1024x1792, _1792x1024];
}
