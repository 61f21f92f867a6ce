/*
 * ChatRequest carries the model, inputs, tools and options for one model response. EnsureValid
 * gathers every broken rule into a dictionary keyed by property name. It then lets the selected
 * model add its own checks through Model.Validate and throws a single ValidationException if any
 * entry exists.
 */
using OpenAI.TalvoVio.Chat.AIModels;
using OpenAI.TalvoVio.Chat.Enums;
using OpenAI.TalvoVio.Chat.Models.Tools;
using OpenAI.TalvoVio.Exceptions;

namespace OpenAI.TalvoVio.Chat.Models.Requests;

/// <summary>
/// Represents the input required to request a model response when using the Responses API.
/// </summary>
public sealed record ChatRequest
{
    /// <summary>
    /// Both list fields start empty, so Tools and FunctionCallResults can be counted without null
    /// checks unless an initializer sets them to null.
    /// </summary>
    private readonly IReadOnlyList<Tool> _tools = [];
    private readonly IReadOnlyList<FunctionCallResult> _functionCallResults = [];

    public ChatRequest(ChatModel model, IEnumerable<Input> input)
    {
        Model = model;
        // A null input sequence becomes an empty array, and ToArray takes a copy, so later changes
        // to the caller's sequence do not affect the request.
        Input = input?.ToArray() ?? [];
    }

    /// <summary>
    /// With this constructor Input stays null, which is why EnsureValid reads it with a
    /// null-conditional.
    /// </summary>
    public ChatRequest(ChatModel model)
    {
        Model = model;
    }

    public ChatModel Model { get; }

    public IReadOnlyList<Input> Input { get; }

    public float? Temperature { get; init; }

    public object? ResponseFormat { get; init; }

    public bool? Store { get; init; }

    public bool? ParallelToolCalls { get; init; }

    public ReasoningEffortLevel? ReasoningEffort { get; init; }

    public IReadOnlyList<Tool> Tools
    {
        get => _tools;
        init => _tools = value;
    }

    public ToolChoiceMode? ToolChoice { get; init; }

    public string? PreviousResponseId { get; init; }

    public IReadOnlyList<FunctionCallResult> FunctionCallResults
    {
        get => _functionCallResults;
        init => _functionCallResults = value;
    }

    /// <summary>
    /// Validates the request before sending it to the OpenAI service.
    /// </summary>
    public void EnsureValid()
    {
        var errors = new Dictionary<string, string>();
        var hasInput = Input?.Any() ?? false;
        var hasFunctionResults = FunctionCallResults.Any();

        // Either chat input or at least one function call result is enough to pass this check.
        if (!hasInput && !hasFunctionResults)
        {
            errors["Input"] = "At least one chat message or function call result is required to process the request.";
        }

        if (Tools.Count == 0)
        {
            if (ToolChoice.HasValue)
            {
                errors[nameof(ToolChoice)] = "ToolChoice cannot be specified when no tools are configured.";
            }
        }

        if (FunctionCallResults.Any(x => string.IsNullOrWhiteSpace(x.CallId) || string.IsNullOrWhiteSpace(x.Result)))
        {
            errors[nameof(FunctionCallResults)] = "Function call results must contain a valid CallId and Result.";
        }

        if (ResponseFormat is string)
        {
            errors[nameof(ResponseFormat)] = "String response formats are not supported. Use a structured response format object.";
        }

        // Check for duplicate function tool names
        var duplicateNames = Tools.OfType<FunctionTool>()
            .GroupBy(x => x.Name, StringComparer.Ordinal)
            .Where(x => x.Count() > 1)
            .Select(x => x.Key)
            .ToArray();

        if (duplicateNames.Length > 0)
        {
            errors[nameof(Tools)] = $"Duplicate function tool names detected: {string.Join(", ", duplicateNames)}";
        }

        if (Model is null)
        {
            errors["Model"] = "An AI model must be selected for the request.";
        }
        else
        {
            // Model-specific rules write into the same dictionary, so their errors are reported
            // together with the general ones.
            Model.Validate(this, errors);
        }

        if (errors.Count > 0)
        {
            throw new ValidationException(errors);
        }
    }
}
