/*
 * Maps chat completion JSON onto records: Completion holds a whole reply whose choices carry a
 * "message", while CompletionChunk holds a streamed piece whose choices carry a "delta". Both
 * shapes are read into the same Delta type.
 */
using System.Text.Json.Serialization;
namespace OpenAI.TalvoVio.Chat.Models;
internal sealed record Choice(
    [property: JsonPropertyName("message")]
    Delta Message);
internal sealed record ChoiceStream(
    [property: JsonPropertyName("delta")]
    Delta Delta);
internal sealed record Completion(
    [property: JsonPropertyName("created")]
    int Created,
    [property: JsonPropertyName("model")]
    string Model,
    [property: JsonPropertyName("choices")]
    IReadOnlyList<Choice> Choices,
    [property: JsonPropertyName("usage")]
    Usage Usage);
/// <summary>
/// This has the same fields as Completion, but "created" is read as a long and each choice is read
/// as a ChoiceStream.
/// </summary>
internal sealed record CompletionChunk(
    [property: JsonPropertyName("created")]
    long Created,
    [property: JsonPropertyName("model")]
    string Model,
    [property: JsonPropertyName("choices")]
    IReadOnlyList<ChoiceStream> Choices,
    [property: JsonPropertyName("usage")]
    Usage Usage);
internal sealed record CompletionTokensDetails(
    [property: JsonPropertyName("reasoning_tokens")]
    int ReasoningTokens);
