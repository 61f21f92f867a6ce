namespace OpenAI.TalvoVio.Exceptions;

/// <summary>
///     Exception thrown when API URL validation fails.
/// </summary>
public sealed class ApiUrlValidationException : Exception
{
    /// <summary>
    ///     Gets the validation errors.
    /// </summary>
    public IReadOnlyDictionary<string, string> Errors { get; }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ApiUrlValidationException" /> class.
    /// </summary>
    /// <param name="errors">Dictionary of validation errors, keyed by the name of the invalid argument</param>
    public ApiUrlValidationException(IDictionary<string, string> errors)
        : base(BuildErrorMessage(errors))
    {
        Errors = new Dictionary<string, string>(errors);
    }

    /// <summary>
    ///     Builds the error message from validation errors.
    /// </summary>
    private static string BuildErrorMessage(IDictionary<string, string> errors)
    {
        // Each entry becomes one "Key: Value" line, in dictionary enumeration order.
        IEnumerable<string> errorMessages =
            errors.Select(e => $"{e.Key}: {e.Value}");
        return "API URL configuration is invalid:" + Environment.NewLine +
               string.Join(Environment.NewLine, errorMessages);
    }

    /// <summary>
    ///     Returns a string representation of the exception.
    /// </summary>
    public override string ToString()
    {
        // Leaves out the type name and inner exceptions that the default format includes. Before
        // the exception is thrown, StackTrace is null and only the message remains.
        return Message + Environment.NewLine + StackTrace;
    }
}
