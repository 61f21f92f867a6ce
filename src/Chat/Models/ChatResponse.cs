namespace OpenAI.TalvoVio.Chat.Models;
/// <summary>
/// A response from an AI model.
/// </summary>
/// <param name="Contents">Generated messages.</param>
/// <param name="Model">The model that generated the response.</param>
/// <param name="CreatedAt">Timestamp when the response was created.</param>
/// <param name="TokensUsage">Token usage statistics.</param>
public sealed record ChatResponse(
    IReadOnlyList<string> Contents,
    string Model,
    DateTimeOffset CreatedAt,
    TokensUsage TokensUsage);
