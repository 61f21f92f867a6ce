using System.Collections.Generic;
using System.Text.Json;
using OpenAI.TalvoVio.Images.AiModels.Options.Quality;
using OpenAI.TalvoVio.Images.AiModels.Options.ResponseFormat;
using OpenAI.TalvoVio.Images.AiModels.Options.Size;
using OpenAI.TalvoVio.Images.Models;

namespace OpenAI.TalvoVio.Images.AiModels;

/// <summary>
///     Represents an OpenAI image generation model.
///     <para>
///         <see href="https://platform.openai.com/docs/guides/images"></see>
///     </para>
/// </summary>
public sealed class GptImage1 : ImageModel
{
    public const string Id = "gpt-image-1";
    /// <summary>
    /// Each model is a single shared instance, and the registry hands out this same object.
    /// </summary>
    public static readonly GptImage1 Instance = new();
    /// <summary>
    /// Each model gets its own Size and Quality objects, even though both models currently accept
    /// the same values.
    /// </summary>
    public static ImageModelSize Size { get; } = new();
    public static ImageModelQuality Quality { get; } = new();
    internal override string ModelId => Id;
    internal override ImageModel ModelInstance => Instance;
    internal override SizeOptions SizeOptions => Size;
    internal override QualityOptions QualityOptions => Quality;
}

/// <summary>
///     Represents an OpenAI gpt-image-1-mini model.
///     <para>
///         <see href="https://platform.openai.com/docs/guides/images"></see>
///     </para>
/// </summary>
public sealed class GptImage1Mini : ImageModel
{
    public const string Id = "gpt-image-1-mini";
    public static readonly GptImage1Mini Instance = new();
    public static ImageModelSize Size { get; } = new();
    public static ImageModelQuality Quality { get; } = new();
    internal override string ModelId => Id;
    internal override ImageModel ModelInstance => Instance;
    internal override SizeOptions SizeOptions => Size;
    internal override QualityOptions QualityOptions => Quality;
}

/// <summary>
///     Base class for OpenAI image generation models.
///     <para>
///         See Reference: <see href="https://platform.openai.com/docs/api-reference/images" />
///     </para>
/// </summary>
public abstract class ImageModel
{
    internal abstract string ModelId { get; }
    internal abstract ImageModel ModelInstance { get; }
    internal abstract SizeOptions SizeOptions { get; }
    internal abstract QualityOptions QualityOptions { get; }

    /// <summary>
    /// The response formats the model can be asked for; models that take no response format have none.
    /// </summary>
    internal virtual ResponseFormatOptions? ResponseFormatOptions => null;

    /// <summary>
    /// Adds to the caller's dictionary instead of throwing, so one pass can report every field.
    /// Keys are fixed per field, so a second call overwrites an earlier Size or Quality message.
    /// </summary>
    internal void Validate(ImageRequest request, Dictionary<string, string> errors)
    {
        // The array lookup is exact and case-sensitive: "AUTO" is rejected. A null size is also
        // rejected, and the message shows empty quotes.
        if (!SizeOptions.All.Contains(request.Size))
            errors["Size"] =
                $"Image size '{request.Size}' is not supported by {ModelId}. Supported: {string.Join(", ", SizeOptions.All)}";
        if (!QualityOptions.All.Contains(request.Quality))
            errors["Quality"] =
                $"Image quality '{request.Quality}' is not supported by {ModelId}. Supported: {string.Join(", ", QualityOptions.All)}";
    }
}

/// <summary>
///     Provides lookup by id or instance.
/// </summary>
/// <remarks>
///     <para>
///         See Your model:
///         <see
///             href="https://platform.openai.com/settings/organization/limits" />
///     </para>
///     <para>
///         Available models:
///         <see
///             href="https://platform.openai.com/docs/api-reference/models/list" />
///     </para>
/// </remarks>
public static class ImageModelRegistry
{
    /// <summary>
    /// A new model is only reachable by id once it is added here under its own Id. Key matching is
    /// case-sensitive.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, ImageModel> _models =
        new Dictionary<string, ImageModel>
        {
            [GptImage1.Id] = GptImage1.Instance,
            [GptImage1Mini.Id] = GptImage1Mini.Instance,
            [DallE3.Id] = DallE3.Instance
        };

    /// <summary>
    /// Returns the dictionary itself, typed as read-only.
    /// </summary>
    public static IReadOnlyCollection<KeyValuePair<string, ImageModel>> GetAll()
    {
        return _models;
    }

    public static ImageModel GetById(string id)
    {
        // A null id throws ArgumentNullException from the dictionary rather than this
        // ArgumentException.
        if (!_models.TryGetValue(id, out ImageModel? model))
            throw new ArgumentException($"Unknown model id '{id}'.", nameof(id));
        return model;
    }
}
