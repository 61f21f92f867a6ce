namespace OpenAI.TalvoVio.Images.AiModels.Options.ResponseFormat;

/// <summary>
/// Provides common response format options.
/// </summary>
public abstract class ResponseFormatOptions
{
    //Gets all supported constants.
    public abstract string[] All { get; }
}
