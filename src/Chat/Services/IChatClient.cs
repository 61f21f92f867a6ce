namespace OpenAI.TalvoVio.Chat.Services;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OpenAI.TalvoVio.Chat.Models.Requests;
using OpenAI.TalvoVio.Chat.Models.Responses;

/// <summary>
/// Interface for AI client implementations that enable chat completions with large language models.
/// </summary>
public interface IChatClient
{
    /// <summary>
    /// Asynchronously gets a chat completion response from the AI model.
    /// </summary>
    /// <param name="request">The chat request containing messages and configuration options.</param>
    /// <param name="cancellationToken">Optional cancellation token to cancel the request.</param>
    /// <returns>A chat response containing the AI model's reply.</returns>
    Task<ChatResponse> GetResponseAsync(
        ChatRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Asynchronously streams chat responses from the AI model as they become available.
    /// </summary>
    /// <param name="request">The chat request containing messages and configuration options.</param>
    /// <param name="cancellationToken">Optional cancellation token to cancel the streaming operation.</param>
    /// <returns>An async enumerable of chat responses, allowing incremental consumption of the AI model's reply.</returns>
    /// <remarks>
    /// This method allows for real-time consumption of chat responses as they are generated,
    /// which can be useful for displaying incremental progress or handling long-running queries.
    /// Each yielded <see cref="ChatResponse"/> represents a new chunk of the AI model's reply as it
    /// becomes available.
    /// </remarks>
    IAsyncEnumerable<ChatResponse> StreamResponseEnumerableAsync(
        ChatRequest request,
        CancellationToken cancellationToken = default);
}
