/*
 * Holds the connection settings for OpenAI or Azure OpenAI media calls and checks them before use.
 * Validate gathers every problem into one dictionary keyed by property name, so a single call
 * reports all missing values together instead of stopping at the first one.
 */
using OpenAI.TalvoVio.Exceptions;

namespace OpenAI.TalvoVio.OpenAIMedia;

public sealed class OpenAIMediaConfiguration
{
    public const string DEFAULT_OPENAI_BASE_URL = "https://api.openai.com/";

    public string ApiKey { get; init; }
    /// <summary>
    /// Starts as the public OpenAI address unless an initializer sets another value.
    /// </summary>
    public string OpenAIBaseUrl { get; init; } = DEFAULT_OPENAI_BASE_URL;
    public bool UseAzureOpenAI { get; init; }
    public string AzureOpenAIEndpoint { get; init; }
    public string AzureOpenAIDeploymentName { get; init; }

    public void Validate()
    {
        var errors = new Dictionary<string, string>();

        if (string.IsNullOrWhiteSpace(ApiKey))
            errors[nameof(ApiKey)] = $"{nameof(ApiKey)} must be configured.";

        if (string.IsNullOrWhiteSpace(OpenAIBaseUrl))
            errors[nameof(OpenAIBaseUrl)] = $"{nameof(OpenAIBaseUrl)} must be configured.";

        // The Azure endpoint and deployment name are checked only when UseAzureOpenAI is true;
        // otherwise they may stay empty.
        if (UseAzureOpenAI is true && string.IsNullOrWhiteSpace(AzureOpenAIEndpoint))
            errors[nameof(AzureOpenAIEndpoint)] = $"{nameof(AzureOpenAIEndpoint)} must be configured when Azure OpenAI is enabled.";

        if (UseAzureOpenAI is true && string.IsNullOrWhiteSpace(AzureOpenAIDeploymentName))
            errors[nameof(AzureOpenAIDeploymentName)] = $"{nameof(AzureOpenAIDeploymentName)} must be configured when Azure OpenAI is enabled.";

        // ValidationException receives the full map, for example two entries when both ApiKey and
        // OpenAIBaseUrl are blank.
        if (errors.Count > 0)
            throw new ValidationException(errors);
    }
}
