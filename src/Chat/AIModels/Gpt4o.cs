/*
 * Declares the GPT-4o model as one shared instance that turns on structured outputs and tools. It
 * adds a temperature range check to the base validation.
 */
namespace OpenAI.TalvoVio.Chat.AIModels;

using System.Collections.Generic;
using OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// GPT-4o large language model.
/// </summary>
public sealed class Gpt4o : ChatModel
{
    public const string Id = "gpt-4o";
    internal override string ModelId { get; } = Id;
    internal override ChatModel ModelInstance => Instance;
    public override bool SupportsStructuredOutputs => true;
    public override bool SupportsTools => true;

    public static readonly Gpt4o Instance = new();

    protected override void ValidateModel(ChatRequest request, Dictionary<string, string> errors)
    {
        // The bounds are inclusive, so 2 passes but 2.5 or -0.1 records an error. A null
        // Temperature matches neither pattern.
        if (request.Temperature is < 0 or > 2)
            errors["Temperature"] = "Temperature must be in range 0–2.";
    }
}
