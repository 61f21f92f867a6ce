/*
 * Declares the o3-mini model as one shared instance that turns on reasoning effort, structured
 * outputs and tools but turns off image input. Base validation therefore rejects any input message
 * holding image content.
 */
namespace OpenAI.TalvoVio.Chat.AIModels;

using System.Collections.Generic;
using OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// o3-mini reasoning large language model.
/// </summary>
public sealed class O3Mini : ChatModel
{
    public const string Id = "o3-mini";
    internal override string ModelId { get; } = Id;
    internal override ChatModel ModelInstance => Instance;
    public override bool SupportsReasoningEffort => true;
    public override bool SupportsStructuredOutputs => true;
    public override bool SupportsImageInput => false;
    public override bool SupportsTools => true;

    public static readonly O3Mini Instance = new();

    protected override void ValidateModel(ChatRequest request, Dictionary<string, string> errors)
    {
        // Any set temperature is rejected, even 1. Only null passes.
        if (request.Temperature is not null)
            errors["Temperature"] = "Model o3-mini does not support the Temperature parameter.";
    }
}
