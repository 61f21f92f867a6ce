namespace OpenAI.TalvoVio.Chat.AIModels;

using System.Collections.Generic;
using System.Linq;
using OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// Represents an individual model. Instances of these models can be built at any time, so no internal state should ever be maintained in them.
/// Model instances are accessible via <see cref="ChatModelRegistry"/>. You can load a model by it's ID.
/// </summary>
public abstract class ChatModel
{
    /// <summary>
    /// Used in every validation error message, so it should match the key the model is registered
    /// under.
    /// </summary>
    internal abstract string ModelId { get; }

    /// <summary>
    /// Model instance.
    /// </summary>
    internal abstract ChatModel ModelInstance { get; }

    /// <summary>
    /// If true, the model supports reasoning effort parameters.
    /// </summary>
    public virtual bool SupportsReasoningEffort => false;

    /// <summary>
    /// If true, the model can be invoked with structure outputs.
    /// </summary>
    public virtual bool SupportsStructuredOutputs => false;

    /// <summary>
    /// If true, the model can accept image inputs (user image, not image generation).
    /// </summary>
    public virtual bool SupportsImageInput => true;

    /// <summary>
    /// If true, the model supports tools.
    /// </summary>
    public virtual bool SupportsTools => false;

    /// <summary>
    /// If true, the model supports streaming.
    /// </summary>
    public virtual bool SupportsStreaming => true;

    /// <summary>
    /// Method with generic validation (form <see cref="SupportsReasoningEffort"/>, <see cref="SupportsStructuredOutputs"/>, <see cref="SupportsImageInput"/>, <see cref="SupportsTools"/>).
    /// This method will check if model supports a certain parameter, for example if model supports image input, but another service decides to remove all image input, this method will check it.
    /// </summary>
    /// <param name="request"></param>
    /// <param name="errors"></param>
    internal void Validate(
        ChatRequest request,
        Dictionary<string, string> errors)
    {
        // Each check only adds to errors and never throws, so one call reports every unsupported
        // feature at once.
        if (request.ReasoningEffort is not null && !SupportsReasoningEffort)
            errors[nameof(request.ReasoningEffort)] = $"Model '{ModelId}' does not support the {nameof(request.ReasoningEffort)} parameter.";

        if (request.ResponseFormat is not null && !SupportsStructuredOutputs)
            errors[nameof(request.ResponseFormat)] = $"Model '{ModelId}' does not support the {nameof(request.ResponseFormat)} parameter.";

        // Tools is read without a null check, so a request must always carry a list, which may be
        // empty.
        if (request.Tools.Count > 0 && !SupportsTools)
            errors[nameof(request.Tools)] = $"Model '{ModelId}' does not support tool usage.";

        // Input may be null; only requests that actually hold an ImageContent item are rejected
        // for models without image support.
        if (request.Input is not null && request.Input.Any(input => input.Contents.Any(content => content is ImageContent)) && !SupportsImageInput)
            errors[nameof(request.Input)] = $"Model '{ModelId}' does not support image input messages.";

        // Runs after the shared checks and writes to the same dictionary, so a model-specific rule
        // under an existing key replaces that message.
        ValidateModel(request, errors);
    }

    /// <summary>
    /// Method that allows models to perform additional validations for specific requests.
    /// </summary>
    /// <param name="request"></param>
    /// <param name="errors"></param>
    protected abstract void ValidateModel(
        ChatRequest request,
        Dictionary<string, string> errors);
}
