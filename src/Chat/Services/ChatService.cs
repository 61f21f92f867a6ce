/*
 * Sends chat completion requests to an OpenAI-style endpoint and turns the JSON replies into
 * ChatResponse objects, either as one buffered call or as a line-by-line event stream. Both public
 * methods validate the request, build the same anonymous request body through
 * CreateRequestBodyAsync, and post it to the URL computed once in the constructor. Failure
 * statuses become OpenAiException: a 404 reports the reason phrase and URL, and any other failure
 * reports a message taken from the response body. Message contents are expanded part by part, and
 * PDF image data can become several PNG image parts.
 */
using Microsoft.Extensions.Logging;

using OpenAI.TalvoVio.Chat.Enums;
using OpenAI.TalvoVio.Chat.Models;
using OpenAI.TalvoVio.Exceptions;
using OpenAI.TalvoVio.OpenAIMedia;

using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace OpenAI.TalvoVio.Chat.Services
{
	/// <summary>
	/// Chat service implementation for managing chat interactions, including both streaming and non-streaming modes.
	/// </summary>
	internal sealed class ChatService : IChatService
	{
		private readonly HttpClient _httpClient;
		private readonly OpenAIMediaOptions _options;
		private readonly ILogger<ChatService> _logger;
		/// <summary>
		/// Computed once at construction from the options, so later changes to BaseUrl, Version or
		/// the endpoint on the options object do not affect this instance.
		/// </summary>
		private readonly string _requestUrl;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChatService"/> class.
		/// </summary>
		/// <param name="httpClient">The HTTP client used for making requests.</param>
		/// <param name="options">The options for the OpenAI API.</param>
		/// <param name="logger">The logger for logging information.</param>
		public ChatService(HttpClient httpClient, OpenAIMediaOptions options, ILogger<ChatService> logger)
		{
			_httpClient = httpClient;
			_options = options;
			_logger = logger;
			_requestUrl = Helpers.BuildApiUrl(_options.BaseUrl, _options.Version, _options.ChatCompletionsEndpoint);
		}

		/// <summary>
		/// Gets a response from the chat service.
		/// </summary>
		/// <param name="chatRequest">The chat request.</param>
		/// <param name="cancellationToken">The cancellation token to cancel the operation.</param>
		/// <returns>The chat response.</returns>
		/// <exception cref="ArgumentNullException">Thrown when any required parameter is null.</exception>
		/// <exception cref="InvalidDataException">Thrown when the OpenAI API response from the Open AI API is invalid or could not be deserialized.</exception>
		/// <exception cref="OpenAiException">Thrown when the API call fails with an HTTP error.</exception>
		public async Task<ChatResponse> GetResponseAsync(ChatRequest chatRequest, CancellationToken cancellationToken = default)
		{
			ArgumentNullException.ThrowIfNull(chatRequest);
			chatRequest.EnsureValid();

			// The buffered call passes the request's ResponseCount as n, so the reply can hold
			// several choices.
			var requestBody = await CreateRequestBodyAsync(chatRequest.Messages, chatRequest.Model.ModelId, chatRequest.Temperature, chatRequest.ResponseCount, responseFormat: chatRequest.ResponseFormat).ConfigureAwait(false);
			using var response = await _httpClient.PostAsJsonAsync(_requestUrl, requestBody, cancellationToken).ConfigureAwait(false);

			// The body is read as a string before the status check because both branches need it,
			// one for deserialization and one for extracting the error message.
			var responseContent = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
			if (response.IsSuccessStatusCode)
			{
				try
				{
					// A reply that deserializes to null throws InvalidDataException directly. It
					// is not a JsonException, so the catch below does not log it.
					var completion = JsonSerializer.Deserialize<Completion>(responseContent) ??
						throw new InvalidDataException($"OpenAI API response is invalid: {responseContent}. The response could not be deserialized.");

					// One string is produced per choice, in choice order. Content falls back to
					// Refusal and then to an empty string, so the list length always equals the
					// number of choices.
					List<string> responseMessages = [];
					foreach (var choice in completion.Choices)
					{
						var message = choice.Message;
						var content = message.Content ?? message.Refusal ?? string.Empty;
						responseMessages.Add(content);
					}

					// Created is Unix seconds, and usage is resolved against the requested model
					// id rather than the model echoed in the reply.
					return new ChatResponse(responseMessages, completion.Model, DateTimeOffset.FromUnixTimeSeconds(completion.Created),
						GetTokensUsage(completion.Usage, chatRequest.Model.ModelId));
				}
				catch (JsonException ex)
				{
					_logger.LogError(ex, $"An error occurred while deserializing the OpenAI API response. Response content: {responseContent}");
					throw new InvalidDataException($"OpenAI API response is invalid: {responseContent}. The response could not be deserialized.", ex);
				}
			}

			// A 404 is reported with the reason phrase and request URL instead of the body.
			if (response.StatusCode == HttpStatusCode.NotFound)
			{
				_logger.LogError($"{response.ReasonPhrase}: {_requestUrl}");
				throw new OpenAiException($"{response.ReasonPhrase}: {_requestUrl}");
			}

			// For every other failure status, the helper extracts the error text from the
			// already-read body.
			var errorMessage = Helpers.GetOpenAIErrorMessageFromResponseContent(responseContent);
			_logger.LogError($"OpenAI API error: {errorMessage}");
			throw new OpenAiException($"OpenAI API error: {errorMessage}");
		}

		/// <summary>
		/// Asynchronously retrieves a stream of chat responses from the OpenAI API.
		/// </summary>
		/// <param name="chatRequest">The chat request.</param>
		/// <param name="cancellationToken">The cancellation token to cancel the operation.</param>
		/// <returns>An asynchronous enumerable of chat responses.</returns>
		/// <exception cref="ArgumentNullException">Thrown when any required parameter is null.</exception>
		/// <exception cref="InvalidDataException">Thrown when the OpenAI API response from the Open AI API is invalid or could not be deserialized.</exception>
		/// <exception cref="OpenAiException">Thrown when the API call fails with an HTTP error.</exception>
		public async IAsyncEnumerable<ChatResponse> StreamResponseEnumerableAsync(ChatRequest chatRequest,
		[EnumeratorCancellation] CancellationToken cancellationToken = default)
		{
			ArgumentNullException.ThrowIfNull(chatRequest, nameof(chatRequest));
			chatRequest.EnsureValid();

			// Streaming always asks for exactly one response, because each chunk below is reduced
			// to its first choice.
			var requestBody = await CreateRequestBodyAsync(chatRequest.Messages, chatRequest.Model.ModelId, chatRequest.Temperature, responseCount: 1, isStreaming: true, responseFormat: chatRequest.ResponseFormat).ConfigureAwait(false);
			// The body is serialized by hand into a request message so it can be sent with
			// ResponseHeadersRead. This lets reading start once the headers arrive, instead of
			// waiting for the whole streamed body to be buffered.
			var stringContent = new StringContent(JsonSerializer.Serialize(requestBody), Encoding.UTF8, "application/json");
			using var request = new HttpRequestMessage(HttpMethod.Post, _requestUrl) { Content = stringContent };
			using var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);

			if (response.IsSuccessStatusCode)
			{
				await using var stream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
				using var reader = new StreamReader(stream);

				string? line;
				while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) is not null)
				{
					// Blank separator lines and the "data: [DONE]" end marker are skipped. Every
					// other line is treated as an event whose first five characters are the
					// "data:" prefix. For example, "data: {...}" becomes " {...}" after slicing
					// and "{...}" after Trim.
					if (!string.IsNullOrEmpty(line) && !line.Equals("data: [DONE]", StringComparison.Ordinal))
					{
						CompletionChunk completionChunk;
						try
						{
							completionChunk = JsonSerializer.Deserialize<CompletionChunk>(line[5..].Trim()) ??
								throw new InvalidDataException($"OpenAI API response is invalid: {line}. The response could not be deserialized.");
						}
						catch (JsonException ex)
						{
							_logger.LogError(ex, $"An error occurred while deserializing the OpenAI API response. Response content: {line}");
							throw new InvalidDataException($"OpenAI API response is invalid: {line}. The response could not be deserialized.", ex);
						}

						// Only the first choice's delta is used. A chunk with no choices still
						// yields a response with empty text that carries the chunk's model, time
						// and usage.
						var delta = completionChunk.Choices.FirstOrDefault()?.Delta;
						var text = delta?.Content ?? delta?.Refusal ?? string.Empty;
						yield return new ChatResponse([text],
							completionChunk.Model, DateTimeOffset.FromUnixTimeSeconds(completionChunk.Created),
							GetTokensUsage(completionChunk.Usage, chatRequest.Model.ModelId));
					}
				}
			}
			else
			{
				if (response.StatusCode == HttpStatusCode.NotFound)
				{
					_logger.LogError($"{response.ReasonPhrase}: {_requestUrl}");
					throw new OpenAiException($"{response.ReasonPhrase}: {_requestUrl}");
				}

				// The body was not read on this path, so the async helper reads the error text
				// straight from the response content.
				var errorMessage = await Helpers.GetOpenAIErrorMessageFromResponseContentAsync(response.Content, cancellationToken).ConfigureAwait(false);
				_logger.LogError($"OpenAI API error: {errorMessage}");
				throw new OpenAiException($"OpenAI API error: {errorMessage}");
			}
		}

		/// <summary>
		/// Builds an anonymous object whose property names match the wire JSON fields. A content
		/// item of an unsupported type, or text or image content missing its data, throws before
		/// any request is sent.
		/// </summary>
		private async Task<object> CreateRequestBodyAsync(IEnumerable<Message> messages, string modelId, float? temperature, int responseCount,
			bool isStreaming = false, object? responseFormat = null)
		{
			var formattedMessages = (await messages.SelectManyAsync<Message, object>(async message =>
			{
				var role = message.Role.GetEnumDescription();
				var messageContents = await message.Contents.SelectManyAsync<Content, object>(async content =>
				{
					var contentType = content.Type.GetEnumDescription();
					return content.Type switch
					{
						MessageType.Text => content.Text is null ? throw new ArgumentNullException(nameof(content.Text),
							$"The property '{nameof(content.Text)}' in the '{nameof(Content)}' object cannot be null when the {nameof(MessageType)} is '{MessageType.Text}'.") :
								CreateTextContentObjects(contentType, content.Text),
						MessageType.Image => content.Image is null ? throw new ArgumentNullException(nameof(content.Image),
							$"The property '{nameof(content.Image)}' in the '{nameof(Content)}' object cannot be null when the {nameof(MessageType)} is '{MessageType.Image}'.") :
								await CreateImageContentObjectsAsync(contentType, content.Image).ConfigureAwait(false),
						_ => throw new NotSupportedException($"Unsupported {nameof(MessageType)}: {content.Type}")
					};
				}).ConfigureAwait(false);

				// Each message maps to a one-element array, so the outer select-many yields
				// exactly one role/content entry per message while the inner one flattens all
				// parts of that message.
				return new[]
				{
					new
					{
						role,
						content = messageContents.ToArray()
					}
				};
			}).ConfigureAwait(false)).ToArray();

			// stream_options is only set when streaming, and then asks for usage to be included in
			// the stream. temperature and response_format are passed through unchanged, including
			// when null.
			return new
			{
				model = modelId,
				temperature,
				n = responseCount,
				stream = isStreaming,
				stream_options = isStreaming ? new { include_usage = true } : null,
				messages = formattedMessages,
				response_format = responseFormat
			};
		}

		/// <summary>
		/// Text is wrapped in a single-element array so it has the same sequence shape as image
		/// parts, which may expand to several.
		/// </summary>
		private static object[] CreateTextContentObjects(string contentType, string contentText)
		{
			object[] content = [new { type = contentType, text = contentText }];
			return content;
		}

		private static async Task<IEnumerable<object>> CreateImageContentObjectsAsync(string contentType, ImageContainer image)
		{
			var result = new List<object>();
			// For PDF data, each item the helper yields is sent as its own image part labelled as
			// PNG, keeping the original source and detail setting.
			if (image.MimeType == MimeType.Pdf)
			{
				var images = Helpers.ConvertBase64PdfToBase64PngAsync(image.Data);
				await foreach (var pngBase64 in images.ConfigureAwait(false))
				{
					result.Add(CreateImageObject(contentType, image.Source, MimeType.Png, pngBase64, image.Detail));
				}
			}
			else
			{
				result.Add(CreateImageObject(contentType, image.Source, image.MimeType, image.Data, image.Detail));
			}

			return result;
		}

		private static object CreateImageObject(string contentType, Source source, MimeType mimeType, string data, Detail detail)
		{
			// URL sources pass the data through unchanged. Any other source is turned into a data
			// URI, which requires a real MIME type. For example, if the MIME description is
			// "image/png" and the data is "iVBO...", the URL becomes
			// "data:image/png;base64,iVBO...".
			var imageData = source switch
			{
				Source.Url => data,
				_ => mimeType switch
				{
					MimeType.None => throw new ArgumentException($"{nameof(mimeType)} cannot be {MimeType.None} when {nameof(source)} is {Source.Base64}."),
					_ => $"data:{mimeType.GetEnumDescription()};base64,{data}",
				},
			};

			// The detail setting is sent as the enum's description string inside image_url.
			return new
			{
				type = contentType,
				image_url = new
				{
					url = imageData,
					detail = detail.GetEnumDescription()
				}
			};
		}
	}
}
