using System.ComponentModel;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

using OpenAI.TalvoVio.Chat.Enums;
using OpenAI.TalvoVio.Exceptions;

namespace OpenAI.TalvoVio;

/// <summary>
/// Provides helper methods for working with API URLs and enum descriptions.
/// </summary>
public static class Helpers
{
    /// <summary>
    /// Builds a fully qualified API URL from a provider base URL, version, and resource path.
    /// </summary>
    /// <param name="providerUrl">The base URL of the API provider.</param>
    /// <param name="version">The API version to include (e.g., "v1").</param>
    /// <param name="resourcePath">The specific resource or endpoint path.</param>
    /// <param name="includeOpenAIPathPrefix">Whether to include the "openai/" path prefix between the version and resource path.</param>
    /// <returns>The complete API URL.</returns>
    internal static string BuildApiUrl(string providerUrl, string version, string resourcePath, bool includeOpenAIPathPrefix = false)
    {
        // Every failing argument is collected before throwing, so one exception reports all bad
        // inputs instead of only the first.
        var errors = new Dictionary<string, string>();
        Uri? parsedUri = null;

        if (string.IsNullOrWhiteSpace(providerUrl))
        {
            errors["providerUrl"] = "ProviderUrl cannot be null or empty.";
        }

        if (string.IsNullOrWhiteSpace(version))
        {
            errors["version"] = "Version cannot be null or empty.";
        }

        if (string.IsNullOrWhiteSpace(resourcePath))
        {
            errors["resourcePath"] = "ResourcePath cannot be null or empty.";
        }

        // The absolute-URI check is skipped for a blank URL, so a blank value keeps its "null or
        // empty" message and is not overwritten by this one.
        if (!string.IsNullOrWhiteSpace(providerUrl) &&
            !Uri.TryCreate(providerUrl, UriKind.Absolute, out parsedUri))
        {
            errors["providerUrl"] = $"ProviderUrl '{providerUrl}' is not a valid absolute URI.";
        }

        if (errors.Count > 0)
        {
            throw new ApiUrlValidationException(errors);
        }

        // Reaching here means TryCreate succeeded, so parsedUri is non-null. Trimming the slashes
        // leaves exactly one between segments: version "/v1/" and resource "images/generations/"
        // with the prefix give ".../openai/v1/images/generations".
        var openaiPathPrefix = includeOpenAIPathPrefix ? "openai/" : string.Empty;
        return $"{parsedUri!.AbsoluteUri.TrimEnd('/')}/{openaiPathPrefix}{version.Trim('/')}/{resourcePath.Trim('/')}";
    }

    /// <summary>
    /// Gets the description attribute value for an enum value, or the string representation if no description is found.
    /// </summary>
    /// <param name="value">The enum value to get the description for.</param>
    /// <returns>The description string from the DescriptionAttribute, or the enum's string representation if no description exists.</returns>
    public static string GetEnumDescription(this Enum value)
    {
        // GetField returns null when ToString does not name a single declared member, such as a
        // combined flags value or an undefined number, and the method then falls back to ToString.
        var descriptionAttribute = value.GetType()
            .GetField(value.ToString())
            ?.GetCustomAttribute<DescriptionAttribute>();

        return descriptionAttribute?.Description ?? value.ToString();
    }

    /// <summary>
    /// Converts a <see cref="string" /> to an <see cref="ImageMimeType" /> enum value.
    /// </summary>
    /// <param name="mimeType">The MIME type string to convert.</param>
    /// <returns>The corresponding <see cref="ImageMimeType" /> enum value.</returns>
    /// <exception cref="ArgumentException">Thrown when the MIME type is not supported.</exception>
    public static ImageMimeType GetImageMimeType(this string mimeType)
    {
        // Matching is exact and case-sensitive, so "image/PNG" or a value carrying parameters
        // throws.
        ArgumentException.ThrowIfNullOrWhiteSpace(mimeType);

        return mimeType switch
        {
            "image/png" => ImageMimeType.Png,
            "image/jpeg" => ImageMimeType.Jpeg,
            "image/webp" => ImageMimeType.Webp,
            "image/gif" => ImageMimeType.Gif,
            _ => throw new ArgumentException($"Unsupported image MIME type: '{mimeType}'.", nameof(mimeType))
        };
    }

    /// <summary>
    /// Converts a string to a <see cref="FileMimeType" /> enum value.
    /// </summary>
    /// <param name="mimeType">The MIME type string to convert.</param>
    /// <returns>The corresponding <see cref="FileMimeType" /> enum value.</returns>
    /// <exception cref="ArgumentException">Thrown when the MIME type is not supported.</exception>
    public static FileMimeType GetFileMimeType(this string mimeType)
    {
        // There is no null guard here. A null value falls through to the discard arm and throws
        // ArgumentException, not ArgumentNullException.
        return mimeType switch
        {
            "application/pdf" => FileMimeType.Pdf,
            "text/plain" => FileMimeType.Text,
            "text/markdown" => FileMimeType.Markdown,
            "text/html" => FileMimeType.Html,
            "application/json" => FileMimeType.Json,
            "text/csv" => FileMimeType.Csv,
            "text/tsv" => FileMimeType.Tsv,
            "application/xml" => FileMimeType.Xml,
            "text/xml" => FileMimeType.TextXml,
            "application/rtf" => FileMimeType.Rtf,
            "application/msword" => FileMimeType.Doc,
            "application/vnd.openxmlformats-officedocument.wordprocessingml.document" => FileMimeType.Docx,
            "application/vnd.ms-excel" => FileMimeType.Xls,
            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" => FileMimeType.Xlsx,
            "application/vnd.ms-powerpoint" => FileMimeType.Ppt,
            "application/vnd.openxmlformats-officedocument.presentationml.presentation" => FileMimeType.Pptx,
            "application/vnd.oasis.opendocument.text" => FileMimeType.Odt,
            "application/vnd.oasis.opendocument.spreadsheet" => FileMimeType.Ods,
            _ => throw new ArgumentException($"Unsupported file MIME type: '{mimeType}'.", nameof(mimeType))
        };
    }

    /// <summary>
    /// Parses the <c>error.message</c> field from an OpenAI API error payload.
    /// This is intended to surface the human-readable error message that the
    /// server returned alongside a non-success HTTP response.
    /// </summary>
    /// <param name="responseContent">The raw JSON body returned by the API.</param>
    /// <returns>
    /// The <c>error.message</c> value when present; otherwise the raw
    /// <paramref name="responseContent" /> string, which is empty when the body is empty.
    /// </returns>
    internal static string GetOpenAIErrorMessageFromResponseContent(string responseContent)
    {
        if (string.IsNullOrEmpty(responseContent))
        {
            return string.Empty;
        }

        // A body without an "error" object or "message" field yields null, and the raw body is
        // returned. For example, {"detail":"x"} comes back unchanged. A literal JSON null, or a
        // body that is not JSON at all such as an HTML gateway page, also falls back to the raw text.
        try
        {
            OpenAIError? error = JsonSerializer.Deserialize<OpenAIError>(responseContent);

            return error?.ErrorDetails?.Message ?? responseContent;
        }
        catch (JsonException)
        {
            return responseContent;
        }
    }

    /// <summary>
    /// Reads the response content from an <see cref="HttpContent" /> and extracts the
    /// OpenAI error message from it.
    /// </summary>
    /// <param name="httpContent">The content of the non-success HTTP response returned by the API.</param>
    /// <param name="cancellationToken">A token used to cancel the asynchronous read.</param>
    /// <returns>
    /// The human-readable error message parsed from the response body, or the raw content
    /// when the payload does not follow the OpenAI error format.
    /// </returns>
    internal static async Task<string> GetOpenAIErrorMessageFromResponseContentAsync(HttpContent httpContent, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(httpContent);
        // The whole body is buffered as a string before parsing.
        string responseContent = await httpContent.ReadAsStringAsync(cancellationToken);
        return GetOpenAIErrorMessageFromResponseContent(responseContent);
    }

    /// <summary>
    /// Awaits a sequence of tasks, then flattens the resulting sequences into one.
    /// </summary>
    internal static async Task<IEnumerable<TResult>> SelectManyAsync<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, Task<IEnumerable<TResult>>> asyncSelector)
    {
        // Select starts every selector before WhenAll awaits them, so the calls run concurrently.
        // Results keep source order, and an empty source gives an empty sequence.
        return (await Task.WhenAll(source.Select(asyncSelector))).SelectMany(result => result);
    }

    /// <summary>
    /// These records only shape deserialization. Fields absent from the JSON are left null despite
    /// the non-nullable declarations.
    /// </summary>
    private sealed record OpenAIError([property: JsonPropertyName("error")] ErrorDetails ErrorDetails);

    private sealed record ErrorDetails(
        [property: JsonPropertyName("message")] string Message,
        [property: JsonPropertyName("type")] string Type,
        [property: JsonPropertyName("param")] string Param,
        [property: JsonPropertyName("code")] string Code);
}
