namespace OpenAI.TalvoVio.Chat.AIModels;

using System;
using System.Collections.Generic;

/// <summary>
/// Public facing container for available models.
/// </summary>
public static class ChatModelRegistry
{
    /// <summary>
    /// Retrieves all available models.
    /// </summary>
    /// <returns>A collection of key-value pairs, where each pair consists of a string key and an associated <see
    /// cref="ChatModel"/> value.</returns>
    public static IReadOnlyCollection<KeyValuePair<string, ChatModel>> GetAll() => _models;

    /// <summary>
    /// Retrieves a model instance by its unique identifier.
    /// </summary>
    /// <param name="id">The unique identifier of the model instance to retrieve. Cannot be null.</param>
    public static ChatModel GetById(string id)
    {
        // Lookup uses the dictionary's default ordinal comparer, so the id must match exactly,
        // including case.
        if (!_models.TryGetValue(id, out ChatModel? model))
            throw new ArgumentException($"Unknown model id '{id}'.", nameof(id));

        // TryGetValue returned true, so model is set here; the null-forgiving operator only
        // satisfies the compiler.
        return model!;
    }

    /// <summary>
    /// Container for all available models.
    /// </summary>
    static readonly IReadOnlyDictionary<string, ChatModel> _models = new Dictionary<string, ChatModel>()
    {
        { Gpt4o.Id, Gpt4o.Instance },
        { Gpt4oMini.Id, Gpt4oMini.Instance },
        { Gpt5Mini.Id, Gpt5Mini.Instance },
        { Gpt54.Id, Gpt54.Instance },
        { Gpt54Mini.Id, Gpt54Mini.Instance },
        { Gpt54Nano.Id, Gpt54Nano.Instance },
        { O3Mini.Id, O3Mini.Instance }
    };
}
