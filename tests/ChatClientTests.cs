/*
 * Exercises the chat client end to end through FakeApi. Each test registers the library with a
 * handler that answers from a fixed queue of replies and records every request body. The test then
 * checks both the parsed response and the exact JSON that was sent. The tests cover token-usage
 * pricing, content and tool serialization, function-call round trips, streaming, Azure routing,
 * the mapping of failures to exceptions, and request validation that needs no HTTP. Replies are
 * consumed in order, so the order of calls in a test must match the order of its queued replies.
 */
using System.Net;
using System.Text.Json;
using OpenAI.TalvoVio.Chat.AIModels;
using OpenAI.TalvoVio.Chat.Enums;
using OpenAI.TalvoVio.Chat.Models.Pricing;
using OpenAI.TalvoVio.Chat.Models.Requests;
using OpenAI.TalvoVio.Chat.Models.Responses;
using OpenAI.TalvoVio.Chat.Models.Tools;
using OpenAI.TalvoVio.Exceptions;
using OpenAI.TalvoVio.OpenAIMedia;
using ChatRole = OpenAI.TalvoVio.Chat.Enums.Role;

namespace OpenAI.TalvoVio.Tests;

public class ChatClientTests
{
    /// <summary>
    /// Wraps the given content parts into one user-role input, the shape most tests send.
    /// </summary>
    private static Input User(params Content[] contents) => new(ChatRole.User, contents);

    /// <summary>
    /// Shared tool definition whose anonymous-object schema is serialized as is into the tool's
    /// parameters; listing it twice in one request is what produces the duplicate-name error below.
    /// </summary>
    private static readonly FunctionTool Weather = new("get_weather", "Current weather of a city",
        new { type = "object", properties = new { city = new { type = "string" } } });

    [Fact]
    public async Task A_question_is_answered_and_its_cost_prices_cached_tokens_apart()
    {
        // Of the 1000 input tokens, 200 are cached, so only 800 are charged at the full input
        // rate.
        var usage = """{"input_tokens":1000,"input_tokens_details":{"cached_tokens":200},"output_tokens":500,"output_tokens_details":{"reasoning_tokens":0},"total_tokens":1500}""";
        var api = new FakeApi((HttpStatusCode.OK, FakeApi.Response(FakeApi.Message("Paris"), usage)));
        // Prices are per million tokens and keyed by model id; without such an entry the response
        // carries no cost at all, as the next test shows.
        var service = api.Register(options => options.ModelsPricing.Add(new ModelPricing
        {
            ModelId = Gpt4o.Id, InputTokensPrice_USD_1M = 2.5m, CachedInputTokensPrice_USD_1M = 1.25m, OutputTokensPrice_USD_1M = 10m
        }));

        var response = await service.ChatClient.GetResponseAsync(new ChatRequest(Gpt4o.Instance, [User(new TextContent("Capital of France?"))]));

        Assert.Equal("Paris", response.GetResponseText());
        // Worked example: 800 × 2.5 / 1M = 0.002, 200 × 1.25 / 1M = 0.00025 and 500 × 10 / 1M =
        // 0.005, which sum to 0.00725; the first count is the uncached input, not the raw 1000.
        Assert.Equal(new TokensUsage(800, 200, 500, 1500, 0.002m, 0.00025m, 0.005m, 0.00725m), response.TokensUsage);
        Assert.Equal("https://api.test/v1/responses", api.Requests[0].Request.RequestUri!.ToString());
        // The exact raw body shows that stream is sent as false for a non-streaming call and that
        // unset optional fields are left out rather than sent as null.
        Assert.Equal(
            """{"model":"gpt-4o","input":[{"role":"user","content":[{"type":"input_text","text":"Capital of France?"}]}],"stream":false}""",
            api.LastBody.GetRawText());
    }

    [Fact]
    public async Task A_model_without_a_price_gives_no_cost()
    {
        var usage = """{"input_tokens":10,"input_tokens_details":{"cached_tokens":0},"output_tokens":5,"total_tokens":15}""";
        var api = new FakeApi((HttpStatusCode.OK, FakeApi.Response(FakeApi.Message("Hi"), usage)));

        var response = await api.Register().ChatClient.GetResponseAsync(new ChatRequest(Gpt4o.Instance, [User(new TextContent("Hi"))]));

        // The reply does contain usage, yet with no pricing registered for the model the whole
        // TokensUsage is null rather than a zero-cost value.
        Assert.Null(response.TokensUsage);
    }

    [Fact]
    public async Task Image_and_pdf_inputs_are_sent_in_the_api_shape()
    {
        var api = new FakeApi((HttpStatusCode.OK, FakeApi.Response(FakeApi.Message("Seen"))));

        // Image and file data are given as bare base64; the library builds the data URL itself,
        // using the image MIME type for the image and a PDF type for the file.
        await api.Register().ChatClient.GetResponseAsync(new ChatRequest(Gpt4o.Instance,
            [User(new TextContent("Compare"), new ImageContent("aW1n", ImageMimeType.Jpeg, Detail.High), new FileContentBase64("cGRm", fileName: "a.pdf"))]));

        // Parts keep their order and map to input_text, input_image and input_file, with the
        // detail level written in lowercase.
        Assert.Equal(
            """[{"type":"input_text","text":"Compare"},{"type":"input_image","image_url":"data:image/jpeg;base64,aW1n","detail":"high"},{"type":"input_file","filename":"a.pdf","file_data":"data:application/pdf;base64,cGRm"}]""",
            api.LastBody.GetProperty("input")[0].GetProperty("content").GetRawText());
    }

    [Fact]
    public async Task A_function_call_is_returned_and_its_result_sent_back_after_the_previous_response()
    {
        // The arguments field is a JSON string holding escaped JSON; the parsed FunctionCall keeps
        // it as the unescaped text.
        var call = """{"type":"function_call","id":"fc_1","call_id":"call_1","name":"get_weather","arguments":"{\"city\":\"Paris\"}","status":"completed"}""";
        // Two replies are queued: the first answers with only a function call, and the second with
        // the final message once the tool result is sent back.
        var api = new FakeApi((HttpStatusCode.OK, FakeApi.Response(call)), (HttpStatusCode.OK, FakeApi.Response(FakeApi.Message("18C in Paris"))));
        var chat = api.Register().ChatClient;

        var first = await chat.GetResponseAsync(new ChatRequest(Gpt4o.Instance, [User(new TextContent("Weather in Paris?"))]) { Tools = [Weather] });
        var functionCall = Assert.Single(first.FunctionCalls);
        Assert.Equal(new("fc_1", "call_1", "get_weather", """{"city":"Paris"}"""), functionCall);
        // A reply that holds only a function call yields an empty string, not null, as its text.
        Assert.Equal("", first.GetResponseText());
        Assert.Equal(
            """[{"type":"function","name":"get_weather","description":"Current weather of a city","parameters":{"type":"object","properties":{"city":{"type":"string"}}}}]""",
            api.LastBody.GetProperty("tools").GetRawText());

        // The follow-up request has no new input; only the tool output is sent, chained to the
        // first response by its id, which FakeApi.Response always sets to resp_1.
        var second = await chat.GetResponseAsync(new ChatRequest(Gpt4o.Instance)
        {
            Tools = [Weather], PreviousResponseId = first.Details.Id, FunctionCallResults = [new FunctionCallResult(functionCall.CallId, "18C")]
        });
        Assert.Equal("18C in Paris", second.GetResponseText());
        // Each result becomes a function_call_output item carrying the call id, so call_1, not the
        // item id fc_1, is what ties the result to its call.
        Assert.Equal("""[{"type":"function_call_output","call_id":"call_1","output":"18C"}]""", api.LastBody.GetProperty("input").GetRawText());
        Assert.Equal("resp_1", api.LastBody.GetProperty("previous_response_id").GetString());
    }

    [Fact]
    public async Task Structured_output_reasoning_effort_and_tool_choice_are_sent()
    {
        var api = new FakeApi((HttpStatusCode.OK, FakeApi.Response(FakeApi.Message("{}"))));
        var format = new { type = "json_schema", name = "answer", schema = new { type = "object" } };

        await api.Register().ChatClient.GetResponseAsync(new ChatRequest(Gpt54.Instance, [User(new TextContent("Answer"))])
        {
            ResponseFormat = format, ReasoningEffort = ReasoningEffortLevel.XHigh, Tools = [Weather], ToolChoice = ToolChoiceMode.Required,
            Temperature = 1, Store = false, ParallelToolCalls = true
        });

        var body = api.LastBody;
        // The response format is nested under text.format rather than sent at the top level, and
        // the effort enum is written as the lowercase string xhigh inside a reasoning object.
        Assert.Equal("""{"type":"json_schema","name":"answer","schema":{"type":"object"}}""", body.GetProperty("text").GetProperty("format").GetRawText());
        Assert.Equal("""{"effort":"xhigh"}""", body.GetProperty("reasoning").GetRawText());
        Assert.Equal("required", body.GetProperty("tool_choice").GetString());
        Assert.Equal(1, body.GetProperty("temperature").GetSingle());
        Assert.False(body.GetProperty("store").GetBoolean());
        Assert.True(body.GetProperty("parallel_tool_calls").GetBoolean());
    }

    [Fact]
    public async Task Streamed_pieces_join_to_the_reply_and_the_last_carries_usage_and_function_calls()
    {
        // The stream opens with response.created, sends two text deltas, and ends with
        // response.completed, which carries the full response with usage and a function call.
        var created = """{"type":"response.created","response":{"id":"resp_1","object":"response","status":"in_progress","output":[]}}""";
        var completed = FakeApi.Response(FakeApi.Message("Hello world") + ","
            + """{"type":"function_call","id":"fc_1","call_id":"call_1","name":"log","arguments":"{}","status":"completed"}""",
            """{"input_tokens":4,"input_tokens_details":{"cached_tokens":0},"output_tokens":2,"total_tokens":6}""");
        // Each server-sent event is an event line, a data line and a blank line; the doubled
        // braces in the interpolated string produce literal JSON braces.
        var events = $"event: response.created\ndata: {created}\n\n"
            + "event: response.output_text.delta\ndata: {\"type\":\"response.output_text.delta\",\"delta\":\"Hello\"}\n\n"
            + "event: response.output_text.delta\ndata: {\"type\":\"response.output_text.delta\",\"delta\":\" world\"}\n\n"
            + $"event: response.completed\ndata: {{\"type\":\"response.completed\",\"response\":{completed}}}\n\n";
        var api = new FakeApi((HttpStatusCode.OK, events));
        // Only output tokens are priced, at one dollar per token, so the 2 output tokens cost
        // exactly 2.
        var service = api.Register(options => options.ModelsPricing.Add(new ModelPricing { ModelId = Gpt4o.Id, OutputTokensPrice_USD_1M = 1_000_000m }));

        var pieces = await service.ChatClient.StreamResponseEnumerableAsync(new ChatRequest(Gpt4o.Instance, [User(new TextContent("Hi"))])).ToListAsync();

        // Each delta yields one piece carrying its text, and the completed event yields a final
        // piece with empty text, so the deltas alone join to the reply.
        Assert.Equal(["Hello", " world", ""], pieces.Select(piece => piece.GetResponseText()));
        Assert.True(api.LastBody.GetProperty("stream").GetBoolean());
        // Usage and function calls arrive only with the last piece, so callers must read them from
        // the final item.
        Assert.All(pieces[..2], piece => Assert.Null(piece.TokensUsage));
        Assert.Equal(2m, pieces[^1].TokensUsage!.TotalCost);
        Assert.Equal("log", Assert.Single(pieces[^1].FunctionCalls).Name);
    }

    [Fact]
    public async Task Azure_gets_its_url_api_key_header_and_deployment_name()
    {
        var api = new FakeApi((HttpStatusCode.OK, FakeApi.Response(FakeApi.Message("Hi"))));
        // Azure mode replaces the base URL with the endpoint and the model id with the deployment
        // name.
        var service = api.Register(new OpenAIMediaConfiguration
        {
            ApiKey = "azure-key", UseAzureOpenAI = true, AzureOpenAIEndpoint = "https://my.openai.azure.test/", AzureOpenAIDeploymentName = "my-deployment"
        }, null);

        await service.ChatClient.GetResponseAsync(new ChatRequest(Gpt4o.Instance, [User(new TextContent("Hi"))]));

        var request = api.Requests[0].Request;
        // The Azure path gains an openai segment before v1, and the key goes in an api-key header
        // instead of a Bearer Authorization header.
        Assert.Equal("https://my.openai.azure.test/openai/v1/responses", request.RequestUri!.ToString());
        Assert.Equal("azure-key", Assert.Single(request.Headers.GetValues("api-key")));
        Assert.Null(request.Headers.Authorization);
        Assert.Equal("my-deployment", api.LastBody.GetProperty("model").GetString());
    }

    [Fact]
    public async Task Failures_become_OpenAiException_or_InvalidDataException()
    {
        // Seven replies are consumed in order by the calls below: the first four by single
        // responses, then three by streaming.
        var api = new FakeApi(
            (HttpStatusCode.NotFound, ""),
            (HttpStatusCode.Unauthorized, """{"error":{"message":"Invalid key","type":"invalid_request_error","param":null,"code":null}}"""),
            (HttpStatusCode.OK, "not json"),
            (HttpStatusCode.BadGateway, "<html>Bad Gateway</html>"),
            (HttpStatusCode.BadRequest, """{"error":{"message":"Bad model","type":"invalid_request_error","param":"model","code":null}}"""),
            (HttpStatusCode.OK, "event: error\ndata: {\"type\":\"error\",\"message\":\"Overloaded\"}\n\n"),
            (HttpStatusCode.OK, "data: {\"type\":\"response.failed\",\"response\":{\"id\":\"r\",\"object\":\"response\",\"error\":{\"code\":\"server_error\",\"message\":\"Crashed\"}}}\n\n"));
        var chat = api.Register().ChatClient;
        var request = new ChatRequest(Gpt4o.Instance, [User(new TextContent("Hi"))]);

        // An error status with an empty body gives the status text followed by the request URL.
        Assert.Equal("Not Found: https://api.test/v1/responses", (await Assert.ThrowsAsync<OpenAiException>(() => chat.GetResponseAsync(request))).Message);
        // With a JSON error body, the message inside the error object becomes the exception
        // message.
        Assert.Equal("OpenAI API error: Invalid key", (await Assert.ThrowsAsync<OpenAiException>(() => chat.GetResponseAsync(request))).Message);
        // A success status with unparsable content is wrapped as InvalidDataException; exactMatch
        // false lets the inner exception be any JsonException subtype.
        Assert.IsType<JsonException>((await Assert.ThrowsAsync<InvalidDataException>(() => chat.GetResponseAsync(request))).InnerException, exactMatch: false);
        // A non-JSON error body is passed through verbatim as the message.
        Assert.Equal("OpenAI API error: <html>Bad Gateway</html>", (await Assert.ThrowsAsync<OpenAiException>(() => chat.GetResponseAsync(request))).Message);
        // During streaming, an error status, an error event and a response.failed event all
        // surface as the same exception type, raised only when the enumeration is consumed.
        foreach (var message in new[] { "Bad model", "Overloaded", "Crashed" })
        {
            var exception = await Assert.ThrowsAsync<OpenAiException>(async () => await chat.StreamResponseEnumerableAsync(request).ToListAsync());
            Assert.Equal($"OpenAI API error: {message}", exception.Message);
        }
    }

    [Fact]
    public void EnsureValid_reports_every_request_problem_in_one_exception()
    {
        // No input, a plain string response format and a tool choice with no tools each give one
        // error, keyed by property name.
        var empty = new ChatRequest(Gpt4o.Instance) { ToolChoice = ToolChoiceMode.Auto, ResponseFormat = "json" };
        var emptyErrors = Assert.Throws<ValidationException>(empty.EnsureValid).Errors;
        // Keys are sorted before comparing, so the check does not depend on the order in which
        // errors were added.
        Assert.Equal(["Input", "ResponseFormat", "ToolChoice"], emptyErrors.Keys.Order());

        // Input is empty here yet is not among the reported keys, since the request carries
        // function call results; the blank output and the repeated tool name are the two errors.
        var badTools = new ChatRequest(Gpt4o.Instance) { Tools = [Weather, Weather], FunctionCallResults = [new FunctionCallResult("call_1", " ")] };
        var toolErrors = Assert.Throws<ValidationException>(badTools.EnsureValid).Errors;
        Assert.Equal(["FunctionCallResults", "Tools"], toolErrors.Keys.Order());
        Assert.Equal("Duplicate function tool names detected: get_weather", toolErrors["Tools"]);
    }

    [Fact]
    public void Model_rules_reject_what_the_model_does_not_support()
    {
        var image = User(new ImageContent("aW1n"));

        // General range check: 2.1 lies above the 0 to 2 bound.
        Assert.Equal("Temperature must be in range 0–2.",
            Assert.Throws<ValidationException>(new ChatRequest(Gpt4o.Instance, [image]) { Temperature = 2.1f }.EnsureValid).Errors["Temperature"]);
        // This model rejects 0.5 even though it lies within range; only the start of the message
        // is fixed.
        Assert.StartsWith("Unsupported value for 'temperature': 0.5.",
            Assert.Throws<ValidationException>(new ChatRequest(Gpt54Mini.Instance, [image]) { Temperature = 0.5f }.EnsureValid).Errors["Temperature"]);
        // For O3Mini both the image input and a temperature of 1 are rejected, and both are
        // reported in one exception.
        Assert.Equal(["Input", "Temperature"],
            Assert.Throws<ValidationException>(new ChatRequest(O3Mini.Instance, [image]) { Temperature = 1 }.EnsureValid).Errors.Keys.Order());
        Assert.Equal("Model 'gpt-4o-mini' does not support the ReasoningEffort parameter.",
            Assert.Throws<ValidationException>(new ChatRequest(Gpt4oMini.Instance, [image]) { ReasoningEffort = ReasoningEffortLevel.Low }.EnsureValid).Errors["ReasoningEffort"]);
        // Gpt54 accepts a temperature of 1 together with effort None, so this call must not throw.
        new ChatRequest(Gpt54.Instance, [image]) { Temperature = 1, ReasoningEffort = ReasoningEffortLevel.None }.EnsureValid();
    }

    [Fact]
    public void The_registry_finds_models_by_id_and_rejects_unknown_ids()
    {
        Assert.Same(Gpt54Nano.Instance, ChatModelRegistry.GetById("gpt-5.4-nano"));
        // Lookup is case-sensitive, so the uppercase form is unknown, and the ArgumentException
        // names the id parameter.
        Assert.Equal("id", Assert.Throws<ArgumentException>(() => ChatModelRegistry.GetById("GPT-4o")).ParamName);
    }
}
