using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace OpenAI.TalvoVio.OpenAIMedia;

/// <summary>
/// Provides extension methods for registering OpenAI media services with dependency injection.
/// </summary>
public static class OpenAIMediaExtensions
{
    /// <summary>
    /// Adds OpenAI media services to the service collection without a runtime configuration.
    /// </summary>
    /// <param name="services">The service collection to add the services to.</param>
    /// <returns>The service collection for chaining.</returns>
    public static IServiceCollection AddOpenAIMedia(this IServiceCollection services) =>
        AddOpenAIMedia(services, (OpenAIMediaConfiguration?)null, null);

    /// <summary>
    /// Adds OpenAI media services to the service collection.
    /// </summary>
    /// <param name="services">The service collection to add the services to.</param>
    /// <param name="apiKey">The OpenAI API key.</param>
    /// <returns>The service collection for chaining.</returns>
    public static IServiceCollection AddOpenAIMedia(this IServiceCollection services, string apiKey) =>
        AddOpenAIMedia(services, new OpenAIMediaConfiguration { ApiKey = apiKey }, null);

    /// <summary>
    /// Adds OpenAI media services to the service collection with configuration options.
    /// </summary>
    /// <param name="services">The service collection to add the services to.</param>
    /// <param name="apiKey">The OpenAI API key.</param>
    /// <param name="options">Configuration options for the media services.</param>
    /// <returns>The service collection for chaining.</returns>
    public static IServiceCollection AddOpenAIMedia(this IServiceCollection services, string apiKey, Action<OpenAIMediaOptions> options) =>
        AddOpenAIMedia(services, new OpenAIMediaConfiguration { ApiKey = apiKey }, options);

    /// <summary>
    /// Adds OpenAI media services to the service collection with configuration options.
    /// </summary>
    /// <param name="services">The service collection to add the services to.</param>
    /// <param name="options">Configuration options for the media services.</param>
    /// <returns>The service collection for chaining.</returns>
    public static IServiceCollection AddOpenAIMedia(this IServiceCollection services, Action<OpenAIMediaOptions> options) =>
        AddOpenAIMedia(services, (OpenAIMediaConfiguration?)null, options);

    /// <summary>
    /// Adds OpenAI media services with a runtime configuration built by the caller.
    /// This overload is useful for consumers that already hold their settings in an existing entity.
    /// </summary>
    /// <param name="services">The service collection to add the services to.</param>
    /// <param name="runtimeConfiguration">The runtime configuration provided by the caller, or
    /// <see langword="null" /> when none is provided.</param>
    /// <param name="options">Optional configuration options for the media services.</param>
    /// <returns>The service collection for chaining.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="services" /> is null.</exception>
    public static IServiceCollection AddOpenAIMedia(
        this IServiceCollection services,
        OpenAIMediaConfiguration? runtimeConfiguration,
        Action<OpenAIMediaOptions>? options = null)
    {
        return AddOpenAIMediaInternal(services, runtimeConfiguration, options);
    }

    /// <summary>
    /// Internal implementation for registering OpenAI media services.
    /// </summary>
    /// <param name="services">The service collection to add the services to.</param>
    /// <param name="runtimeConfiguration">The runtime configuration provided by the caller, or
    /// <see langword="null" /> when none is provided.</param>
    /// <param name="options">Optional configuration options for the media services.</param>
    /// <returns>The service collection for chaining.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="services" /> is null.</exception>
    /// <exception cref="ArgumentException">Thrown when <paramref name="runtimeConfiguration" /> is provided but invalid.</exception>
    private static IServiceCollection AddOpenAIMediaInternal(
        IServiceCollection services,
        OpenAIMediaConfiguration? runtimeConfiguration,
        Action<OpenAIMediaOptions>? options)
    {
        // This runs before the options delegate, so a null collection never invokes caller code.
        ArgumentNullException.ThrowIfNull(services);

        var mediaOptions = new OpenAIMediaOptions();
        // The delegate runs once at registration, against a single instance that every scope then
        // shares.
        options?.Invoke(mediaOptions);

        // Validation happens before anything is added, so an invalid configuration throws and
        // leaves the collection unchanged. A null configuration skips validation.
        runtimeConfiguration?.Validate();

        // Calling this method twice adds duplicate registrations, and resolution returns the last
        // one added.
        services.AddSingleton(mediaOptions);
        // This name must match the CreateClient call below, so any handlers or settings attached
        // to the named client apply to the service.
        services.AddHttpClient("OpenAIMediaService");
        // The service is scoped, so each scope gets a new instance with a factory-created client.
        // All instances share the captured runtimeConfiguration, which may be null.
        services.AddScoped(serviceProvider => new OpenAIMediaService(
            serviceProvider.GetRequiredService<IHttpClientFactory>().CreateClient("OpenAIMediaService"),
            serviceProvider.GetRequiredService<OpenAIMediaOptions>(),
            serviceProvider.GetRequiredService<ILoggerFactory>(),
            runtimeConfiguration));

        return services;
    }
}
