/*
 * Declares the GPT-5 Mini model as one shared instance that turns on reasoning effort, structured
 * outputs and tools. It restricts temperature to its default of 1.
 */
namespace OpenAI.TalvoVio.Chat.AIModels;

using System.Collections.Generic;
using OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// GPT-5 Mini large language model.
/// </summary>
public sealed class Gpt5Mini : ChatModel
{
    public const string Id = "gpt-5-mini";
    internal override string ModelId { get; } = Id;
    internal override ChatModel ModelInstance => Instance;
    public override bool SupportsReasoningEffort => true;
    public override bool SupportsStructuredOutputs => true;
    public override bool SupportsTools => true;

    public static readonly Gpt5Mini Instance = new();

    protected override void ValidateModel(ChatRequest request, Dictionary<string, string> errors)
    {
        // A request with Temperature 0 gets an error. Leaving it null or sending 1 passes.
        if (request.Temperature is not null and not 1)
            errors["Temperature"] = $"Unsupported value for 'temperature': {request.Temperature}. " +
                                    $"This model only supports the default value (1).";
    }
}
