/*
 * Checks the image client against FakeApi: a gpt-image-1 request and its reply with usage, DallE3
 * returning either bytes or a URL, validation of size, quality and prompt for each model, mapping
 * of HTTP failures to exceptions, and registry lookups. As in the chat tests, queued replies are
 * consumed in call order and request bodies are compared as exact JSON.
 */
using System.Net;
using System.Text.Json;
using OpenAI.TalvoVio.Exceptions;
using OpenAI.TalvoVio.Images.AiModels;
using OpenAI.TalvoVio.Images.AiModels.Options.Quality;
using OpenAI.TalvoVio.Images.AiModels.Options.Size;
using OpenAI.TalvoVio.Images.Models;

namespace OpenAI.TalvoVio.Tests;

public class ImageClientTests
{
    /// <summary>
    /// Shared request used by several tests; its 1024x1536 size is valid for gpt-image-1 but not
    /// for DallE3, as the validation test shows.
    /// </summary>
    private static readonly ImageRequest Lighthouse = new("A lighthouse", GptImage1.Instance, ImageModelSize._1024x1536, ImageModelQuality.High);

    [Fact]
    public async Task Gpt_image_1_returns_the_decoded_image_with_usage_and_the_echoed_fields()
    {
        // The b64_json value is decoded into bytes, and the background, format, quality and size
        // are read from the top level of the reply.
        var reply = """
            {"created":1700000000,"data":[{"b64_json":"AQID","revised_prompt":null}],"background":"opaque","output_format":"png","quality":"high","size":"1024x1536",
             "usage":{"input_tokens":3,"input_tokens_details":{"image_tokens":0,"text_tokens":3,"audio_tokens":0},"output_tokens":6000,"output_tokens_details":{"image_tokens":6000,"text_tokens":0,"audio_tokens":0},"total_tokens":6003}}
            """;
        var api = new FakeApi((HttpStatusCode.OK, reply));

        var image = await api.Register().ImageClient.GenerateAsync(Lighthouse);

        Assert.Equal([1, 2, 3], image.Base64);
        Assert.Equal((1700000000L, "opaque", "png", "high", "1024x1536"), (image.CreatedAt, image.Background, image.OutputFormat, image.Quality, image.Size));
        Assert.Equal(6003, image.Usage!.TotalTokens);
        Assert.Equal(3, image.Usage.InputTokensDetails.TextTokens);
        Assert.Equal("https://api.test/v1/images/generations", api.Requests[0].Request.RequestUri!.ToString());
        // No response_format is sent for gpt-image-1, and n is sent as 1 even though the request
        // sets no count.
        Assert.Equal("""{"prompt":"A lighthouse","model":"gpt-image-1","quality":"high","size":"1024x1536","n":1}""", api.LastBody.GetRawText());
    }

    [Fact]
    public async Task Dall_e_3_asks_for_bytes_only_with_the_Bytes_format_and_otherwise_returns_a_url()
    {
        var api = new FakeApi(
            (HttpStatusCode.OK, """{"created":1,"data":[{"b64_json":"AQID","revised_prompt":"A tall lighthouse"}]}"""),
            (HttpStatusCode.OK, """{"created":1,"data":[{"url":"https://images.test/1.png","revised_prompt":"A tall lighthouse"}]}"""));
        var images = api.Register().ImageClient;
        // DallE3 has its own size, quality and response format options, nested under its model
        // class.
        var request = new ImageRequest("A lighthouse", DallE3.Instance, DallE3.Size._1024x1024, DallE3.Quality.HD, DallE3.ResponseFormat.Bytes);

        var bytes = await images.GenerateAsync(request);
        // Only the Bytes format sends response_format as b64_json; the Url format leaves the field
        // out.
        Assert.Equal("b64_json", api.LastBody.GetProperty("response_format").GetString());
        Assert.Equal([1, 2, 3], bytes.Base64);
        Assert.Equal("A tall lighthouse", bytes.RevisedPrompt);

        // The with expression copies the request and changes only the format, so the two calls
        // differ in that field alone.
        var url = await images.GenerateAsync(request with { ResponseFormat = DallE3.ResponseFormat.Url });
        Assert.False(api.LastBody.TryGetProperty("response_format", out _));
        Assert.Equal("https://images.test/1.png", url.Url);
        // A URL result leaves Base64 null.
        Assert.Null(url.Base64);
    }

    [Fact]
    public void Unsupported_size_quality_and_a_blank_prompt_are_reported_together()
    {
        // A blank prompt, a size taken from the gpt-image-1 options and low quality are all
        // invalid for DallE3, and all three are reported together.
        var request = new ImageRequest(" ", DallE3.Instance, ImageModelSize._1024x1536, ImageModelQuality.Low);

        var errors = Assert.Throws<ValidationException>(request.EnsureValid).Errors;

        Assert.Equal(["Prompt", "Quality", "Size"], errors.Keys.Order());
        // Each message lists the values the model does support.
        Assert.Equal("Image size '1024x1536' is not supported by dall-e-3. Supported: 1024x1024, 1024x1792, 1792x1024", errors["Size"]);
        Assert.Equal("Image quality 'low' is not supported by dall-e-3. Supported: standard, hd", errors["Quality"]);
    }

    [Fact]
    public async Task Failures_become_OpenAiException_or_InvalidDataException()
    {
        // Four replies for the four calls below, consumed in order.
        var api = new FakeApi(
            (HttpStatusCode.NotFound, ""),
            (HttpStatusCode.BadRequest, """{"error":{"message":"Prompt rejected","type":"invalid_request_error","param":"prompt","code":null}}"""),
            (HttpStatusCode.OK, "<html>"),
            (HttpStatusCode.ServiceUnavailable, ""));
        var images = api.Register().ImageClient;

        Assert.Equal("Not Found: https://api.test/v1/images/generations", (await Assert.ThrowsAsync<OpenAiException>(() => images.GenerateAsync(Lighthouse))).Message);
        Assert.Equal("OpenAI API error: Prompt rejected", (await Assert.ThrowsAsync<OpenAiException>(() => images.GenerateAsync(Lighthouse))).Message);
        // A success status with non-JSON content becomes InvalidDataException wrapping a
        // JsonException.
        Assert.IsType<JsonException>((await Assert.ThrowsAsync<InvalidDataException>(() => images.GenerateAsync(Lighthouse))).InnerException, exactMatch: false);
        // Unlike the empty 404 above, an empty 503 body gives the API error prefix with nothing
        // after it.
        Assert.Equal("OpenAI API error: ", (await Assert.ThrowsAsync<OpenAiException>(() => images.GenerateAsync(Lighthouse))).Message);
    }

    [Fact]
    public void The_registry_finds_dall_e_3_and_rejects_unknown_ids()
    {
        Assert.Same(DallE3.Instance, ImageModelRegistry.GetById("dall-e-3"));
        // dall-e-2 is not in the registry, so the lookup throws.
        Assert.Throws<ArgumentException>(() => ImageModelRegistry.GetById("dall-e-2"));
    }
}
