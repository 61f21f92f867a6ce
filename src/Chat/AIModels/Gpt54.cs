/*
 * Declares the GPT-5.4 model as one shared instance with reasoning effort, structured outputs and
 * tools enabled. It rejects any temperature other than the default.
 */
namespace OpenAI.TalvoVio.Chat.AIModels;

using System.Collections.Generic;
using OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// GPT-5.4 large language model.
/// </summary>
public sealed class Gpt54 : ChatModel
{
    /// <summary>
    /// Used both as ModelId and as the registry key, so renaming it changes what
    /// ChatModelRegistry.GetById accepts.
    /// </summary>
    public const string Id = "gpt-5.4";
    internal override string ModelId { get; } = Id;
    internal override ChatModel ModelInstance => Instance;
    public override bool SupportsReasoningEffort => true;
    public override bool SupportsStructuredOutputs => true;
    public override bool SupportsTools => true;

    public static readonly Gpt54 Instance = new();

    protected override void ValidateModel(ChatRequest request, Dictionary<string, string> errors)
    {
        // Only null or exactly 1 passes. A value of 0.7 records an error whose message embeds 0.7.
        if (request.Temperature is not null and not 1)
            errors["Temperature"] = $"Unsupported value for 'temperature': {request.Temperature}. " +
                                    $"This model only supports the default value (1).";
    }
}
