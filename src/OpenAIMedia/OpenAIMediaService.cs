/*
 * Gives out chat and image clients that share one HttpClient, one options object and one logger
 * factory. The configuration can come from the constructor or from Configure, and it is stored and
 * read with Volatile so that a later Configure call is seen by other threads. Each client receives
 * GetConfiguration as a delegate, not a copy of the configuration. A client can therefore be
 * created before any configuration is set and still read the current value whenever it calls the
 * delegate.
 */
using Microsoft.Extensions.Logging;
using OpenAI.TalvoVio.Chat.Services;
using OpenAI.TalvoVio.Images.Services;

namespace OpenAI.TalvoVio.OpenAIMedia;

public sealed class OpenAIMediaService
{
    #region Fields

    private readonly HttpClient _httpClient;
    private readonly OpenAIMediaOptions _options;
    private readonly ILoggerFactory _loggerFactory;

    #endregion

    #region Initialization and Configuration

    private OpenAIMediaConfiguration _configuration;

    internal OpenAIMediaService(
        HttpClient httpClient,
        OpenAIMediaOptions options,
        ILoggerFactory loggerFactory,
        OpenAIMediaConfiguration configuration = null)
    {
        _httpClient = httpClient;
        // This sets the timeout on the HttpClient that was passed in. Any other code that uses the
        // same instance gets this timeout too.
        _httpClient.Timeout = options.HttpClientTimeout;
        _options = options;
        _loggerFactory = loggerFactory;

        // A configuration passed to the constructor is stored without calling Validate, unlike one
        // passed to Configure.
        if (configuration is not null)
            Volatile.Write(ref _configuration, configuration);
    }

    public void Configure(OpenAIMediaConfiguration configuration)
    {
        ArgumentNullException.ThrowIfNull(configuration);
        // Validate runs before the write. If it throws, the previous configuration stays in place.
        configuration.Validate();
        Volatile.Write(ref _configuration, configuration);
    }

    /// <summary>
    /// Throws only when it is called while neither the constructor nor Configure has supplied a
    /// configuration.
    /// </summary>
    private OpenAIMediaConfiguration GetConfiguration()
        => Volatile.Read(in _configuration)
           ?? throw new InvalidOperationException("OpenAI configuration has not been configured.");

    #endregion

    #region Clients

    /// <summary>
    /// Each client is built on first access and then reused on later accesses.
    /// </summary>
    private IChatClient _chatClient;
    private IImageClient _imageClient;

    /// <summary>
    /// Client for OpenAI chat operations.
    /// </summary>
    public IChatClient ChatClient => _chatClient ??= new ChatClient(_httpClient, _options, _loggerFactory.CreateLogger<ChatClient>(), GetConfiguration);

    /// <summary>
    /// Client for OpenAI image operations.
    /// </summary>
    public IImageClient ImageClient => _imageClient ??= new ImageClient(_httpClient, _options, _loggerFactory.CreateLogger<ImageClient>(), GetConfiguration);

    #endregion
}
