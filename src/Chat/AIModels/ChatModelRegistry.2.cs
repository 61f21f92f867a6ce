/*
 * Maps each model id string to the one shared instance of its model class, so callers can list all
 * models or look one up by id.
 */
namespace OpenAI.TalvoVio.Chat.AiModels;

public static class ChatModelRegistry
{
    private static readonly IReadOnlyDictionary<string, ChatModel> _models = new Dictionary<string, ChatModel>
    {
        [Gpt4o.Id] = Gpt4o.Instance,
        [Gpt4oMini.Id] = Gpt4oMini.Instance,
        [Gpt5Mini.Id] = Gpt5Mini.Instance,
        [O3Mini.Id] = O3Mini.Instance
    };

    public static IReadOnlyCollection<KeyValuePair<string, ChatModel>> GetAll() => _models;
    
    /// <summary>
    /// Lookup is case-sensitive, so an id such as "GPT-4o" is unknown and throws ArgumentException
    /// rather than returning null.
    /// </summary>
    public static ChatModel GetById(string id)
        => _models.TryGetValue(id, out var m)
            ? m
            : throw new ArgumentException($"Unknown model id '{id}'.", nameof(id));
}
