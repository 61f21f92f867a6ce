/*
 * Defines one sealed singleton per supported model, each exposing its id through ModelId and
 * checking the request's Temperature in ValidateModel. Problems are written into the caller's
 * errors dictionary under the "Temperature" key, replacing any earlier entry with that key,
 * instead of being thrown.
 */
using OpenAI.TalvoVio.Chat.Models;

namespace OpenAI.TalvoVio.Chat.AiModels;

public sealed class Gpt4o : ChatModel
{
    public static readonly Gpt4o Instance = new();
    public const string Id = "gpt-4o";
    internal override string ModelId => Id;
    internal override ChatModel ModelInstance => Instance;

    protected override void ValidateModel(ChatRequest request, Dictionary<string, string> errors)
    {
        // Null matches neither pattern, so an omitted temperature passes; the bounds are
        // inclusive, so 2 passes while 2.5 records an error.
        if (request.Temperature is < 0f or > 2f)
            errors["Temperature"] = "Temperature must be in range 0–2.";
    }
}

public sealed class Gpt4oMini : ChatModel
{
    public static readonly Gpt4oMini Instance = new();
    public const string Id = "gpt-4o-mini";
    internal override string ModelId => Id;
    internal override ChatModel ModelInstance => Instance;

    protected override void ValidateModel(ChatRequest request, Dictionary<string, string> errors)
    {
        // Same inclusive 0–2 rule as Gpt4o, and a null temperature is accepted.
        if (request.Temperature is < 0f or > 2f)
            errors["Temperature"] = "Temperature must be in range 0–2.";
    }
}

public sealed class Gpt5Mini : ChatModel
{
    public static readonly Gpt5Mini Instance = new();
    public const string Id = "gpt-5-mini";
    internal override string ModelId => Id;
    internal override ChatModel ModelInstance => Instance;

    protected override void ValidateModel(ChatRequest request, Dictionary<string, string> errors)
    {
        // Null or exactly 1 passes; any other value, such as 0.7, records an error, so callers
        // must omit temperature or send 1.
        if (request.Temperature is not null and not 1)
        {
            errors["Temperature"] = $"Unsupported value for 'temperature': {request.Temperature}. " +
                                    $"This model only supports the default value (1).";
        }
    }
}

public sealed class O3Mini : ChatModel
{
    public static readonly O3Mini Instance = new();
    public const string Id = "o3-mini";
    internal override string ModelId => Id;
    internal override ChatModel ModelInstance => Instance;

    protected override void ValidateModel(ChatRequest request, Dictionary<string, string> errors)
    {
        // Any explicit value is rejected, even 1; only a null temperature passes.
        if (request.Temperature != null)
            errors["Temperature"] = $"Model {Id} does not support the Temperature parameter.";
    }
}
