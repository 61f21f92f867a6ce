/*
 * Declares the GPT-5.4 Nano model as one shared instance with reasoning effort, structured outputs
 * and tools enabled. Its extra validation limits temperature to 1.
 */
namespace OpenAI.TalvoVio.Chat.AIModels;

using System.Collections.Generic;
using OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// GPT-5.4 Nano large language model.
/// </summary>
public sealed class Gpt54Nano : ChatModel
{
    public const string Id = "gpt-5.4-nano";
    internal override string ModelId { get; } = Id;
    internal override ChatModel ModelInstance => Instance;
    public override bool SupportsReasoningEffort => true;
    public override bool SupportsStructuredOutputs => true;
    public override bool SupportsTools => true;

    public static readonly Gpt54Nano Instance = new();

    protected override void ValidateModel(ChatRequest request, Dictionary<string, string> errors)
    {
        // The key is the literal "Temperature", so this replaces any earlier entry under that key.
        // Null and 1 both pass.
        if (request.Temperature is not null and not 1)
            errors["Temperature"] = $"Unsupported value for 'temperature': {request.Temperature}. " +
                                    $"This model only supports the default value (1).";
    }
}
