using System.Linq;

namespace OpenAI.TalvoVio.Chat.Models.Responses;

/// <summary>
/// Extension methods for <see cref="ChatResponse"/> to provide convenience accessors.
/// </summary>
public static class ChatResponseExtensions
{
    /// <summary>
    /// Gets the output text from the response, checking the OutputText property first,
    /// then falling back to extracting from the raw Output array.
    /// </summary>
    /// <param name="response">The chat response.</param>
    /// <returns>The concatenated output text, or an empty string if no output is available.</returns>
    public static string GetResponseText(this ChatResponse response)
    {
        // A whitespace-only OutputText counts as absent, so the raw Output array is used instead
        // of returning blank text.
        if (!string.IsNullOrWhiteSpace(response.Details.OutputText))
        {
            return response.Details.OutputText;
        }

        if (response.Details.Output is null || response.Details.Output.Count == 0)
        {
            return string.Empty;
        }

        // Only completed message items count; items of any other type or status are skipped even
        // when they carry text.
        var messageOutputs = response.Details.Output
            .Where(output => string.Equals(output.Type, "message", StringComparison.Ordinal)
                && string.Equals(output.Status, "completed", StringComparison.Ordinal))
            .SelectMany(output => output.Content);

        return ConcatOutputText(messageOutputs);
    }

    /// <summary>
    /// Parts are joined with no separator, so two parts "Hi" and "there" yield "Hithere"; blank
    /// parts are dropped.
    /// </summary>
    private static string ConcatOutputText(IEnumerable<Api.ResponsesContentItem> contentItems)
        => string.Concat(contentItems
            .Where(content => string.Equals(content.Type, "output_text", StringComparison.Ordinal)
                && !string.IsNullOrWhiteSpace(content.Text))
            .Select(content => content.Text!));
}
