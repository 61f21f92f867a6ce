/*
 * Describes the dall-e-3 image model by pairing its id with single shared size, quality and
 * response-format option objects, which the ImageModel overrides return so code holding the base
 * type reaches the same instances.
 */
using OpenAI.TalvoVio.Images.AiModels.Options.Quality;
using OpenAI.TalvoVio.Images.AiModels.Options.ResponseFormat;
using OpenAI.TalvoVio.Images.AiModels.Options.Size;

namespace OpenAI.TalvoVio.Images.AiModels;

public sealed class DallE3 : ImageModel
{
    public const string Id = "dall-e-3";

    /// <summary>
    /// Singleton that ModelInstance returns, so every reference to this model is one object.
    /// </summary>
    public static readonly DallE3 Instance = new DallE3();
    public static ImageGenerationSize Size { get; } = new ImageGenerationSize();
    public static ImageGenerationQuality Quality { get; } = new ImageGenerationQuality();
    public static ImageGenerationResponseFormat ResponseFormat { get; } = new ImageGenerationResponseFormat();

    internal override string ModelId => Id;
    internal override ImageModel ModelInstance => Instance;
    internal override SizeOptions SizeOptions => Size;
    internal override QualityOptions QualityOptions => Quality;
    internal override ResponseFormatOptions ResponseFormatOptions => ResponseFormat;
}
