/*
 * Declares the GPT-5.4 Mini model as one shared instance that turns on reasoning effort,
 * structured outputs and tools. It allows only the default temperature.
 */
namespace OpenAI.TalvoVio.Chat.AIModels;

using System.Collections.Generic;
using OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// GPT-5.4 Mini large language model.
/// </summary>
public sealed class Gpt54Mini : ChatModel
{
    public const string Id = "gpt-5.4-mini";
    internal override string ModelId { get; } = Id;
    internal override ChatModel ModelInstance => Instance;
    public override bool SupportsReasoningEffort => true;
    public override bool SupportsStructuredOutputs => true;
    public override bool SupportsTools => true;

    /// <summary>
    /// The registry stores this instance and ModelInstance returns it, so every lookup shares one
    /// object.
    /// </summary>
    public static readonly Gpt54Mini Instance = new();

    protected override void ValidateModel(ChatRequest request, Dictionary<string, string> errors)
    {
        // Null or 1 passes, while 1.5 records an error quoting 1.5.
        if (request.Temperature is not null and not 1)
            errors["Temperature"] = $"Unsupported value for 'temperature': {request.Temperature}. " +
                                    $"This model only supports the default value (1).";
    }
}
