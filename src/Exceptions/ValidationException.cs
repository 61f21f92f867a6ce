namespace OpenAI.TalvoVio.Exceptions;

/// <summary>
///     Exception thrown when one or more validation errors occur.
/// </summary>
public sealed class ValidationException : Exception
{
    /// <summary>
    ///     Gets the validation errors.
    /// </summary>
    public IReadOnlyDictionary<string, string> Errors { get; }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ValidationException" /> class.
    /// </summary>
    /// <param name="errors">Dictionary of validation errors, keyed by the name of the invalid field</param>
    public ValidationException(IDictionary<string, string> errors)
        : base(BuildErrorMessage(errors))
    {
        Errors = new Dictionary<string, string>(errors);
    }

    /// <summary>
    ///     Builds a detailed error message from validation errors.
    /// </summary>
    /// <param name="errors">Dictionary of validation errors</param>
    /// <returns>Formatted error message</returns>
    private static string BuildErrorMessage(IDictionary<string, string> errors)
    {
        // Each entry is written as "Key: Value", e.g. "Size: Image size 'x' is not supported…".
        IEnumerable<string> errorMessages =
            errors.Select(e => $"{e.Key}: {e.Value}");
        // An empty dictionary yields the header followed by a single newline and nothing else.
        return "One or more validation errors occurred:" + Environment.NewLine +
               string.Join(Environment.NewLine, errorMessages);
    }

    /// <summary>
    ///     Returns a string representation of the exception.
    /// </summary>
    public override string ToString()
    {
        // Leaves out the type name and inner exceptions. StackTrace is null until the exception is
        // thrown.
        return Message + Environment.NewLine + StackTrace;
    }
}
