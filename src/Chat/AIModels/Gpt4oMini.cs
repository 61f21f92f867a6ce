/*
 * Declares the GPT-4o Mini model as one shared instance with structured outputs and tools enabled.
 * Its ValidateModel adds an inclusive 0 to 2 temperature check.
 */
namespace OpenAI.TalvoVio.Chat.AIModels;

using System.Collections.Generic;
using OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// GPT-4o Mini large language model.
/// </summary>
public sealed class Gpt4oMini : ChatModel
{
    public const string Id = "gpt-4o-mini";
    internal override string ModelId { get; } = Id;
    internal override ChatModel ModelInstance => Instance;
    public override bool SupportsStructuredOutputs => true;
    public override bool SupportsTools => true;

    public static readonly Gpt4oMini Instance = new();

    protected override void ValidateModel(ChatRequest request, Dictionary<string, string> errors)
    {
        // For example, 0 passes and 3 writes the "Temperature" entry. This replaces any message
        // already stored under that key.
        if (request.Temperature is < 0 or > 2)
            errors["Temperature"] = "Temperature must be in range 0–2.";
    }
}
