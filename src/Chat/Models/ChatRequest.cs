using OpenAI.TalvoVio.Chat.AiModels;
using OpenAI.TalvoVio.Exceptions;
namespace OpenAI.TalvoVio.Chat.Models;
/// <summary>
/// A request to an AI model.
/// </summary>
public sealed record ChatRequest
{
    /// <summary>
    /// Creates a request to an AI model.
    /// </summary>
    /// <param name="messages">Chat messages to send to the chat model.</param>
    /// <param name="model">The chat model to use.</param>
    public ChatRequest(IEnumerable<Message> messages, ChatModel model)
    {
        this.Messages = messages;
        this.Model = model;
    }
    /// <summary>
    /// Chat messages to send to the chat model.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Required]
    public IEnumerable<Message> Messages { get; }
    /// <summary>
    /// The chat model to use.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Required]
    public ChatModel Model { get; }
    /// <summary>
    /// Number of responses required (1–10).
    /// </summary>
    public int ResponseCount { get; init; } = 1;
    /// <summary>
    /// The sampling temperature, if any.
    /// </summary>
    public float? Temperature { get; init; }
    /// <summary>
    /// An optional response format specification.
    /// </summary>
    public object? ResponseFormat { get; init; }
    /// <summary>
    /// Validates the request.
    /// </summary>
    /// <exception cref="ValidationException">
    /// Thrown if the request configuration is invalid.
    /// </exception>
    public void EnsureValid()
    {
        // Errors are keyed by property name, so each property reports at most one message and
        // every problem surfaces in one exception.
        var errors = new Dictionary<string, string>();
        if (this.Messages == null || !this.Messages.Any())
        {
            errors[nameof(this.Messages)] = "At least one chat message is required to process the request.";
        }
        // Both bounds are inclusive: 1 and 10 pass, 0 and 11 fail.
        if (this.ResponseCount < 1 || this.ResponseCount > 10)
        {
            errors[nameof(this.ResponseCount)] =
                $"The requested response count ({this.ResponseCount}) is outside the allowed range of 1–10.";
        }
        // Without a model its own checks cannot run, so this throws at once, still carrying any
        // message or count errors found above.
        if (this.Model == null)
        {
            errors[nameof(this.Model)] = "An AI model must be selected for the request.";
            throw new ValidationException(errors);
        }
        // The model writes into the same dictionary, so its findings are reported together with
        // the checks above.
        this.Model.Validate(this, errors);
        if (errors.Count > 0)
        {
            throw new ValidationException(errors);
        }
    }
}
