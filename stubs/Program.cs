// Stand-in for the OpenAI API, so that the library and its example can run on a machine that can't
// reach the real service. It is not the OpenAI API: it answers the few routes the library calls, and
// computes each reply from the request alone (no model, no canned answers):
//   POST /v1/responses, POST /openai/v1/responses   Responses API, plain or streamed ("stream": true)
//   POST /v1/images/generations                      Images API, a one-colour PNG of the requested size
//   GET  /images/{name}                              an image generated earlier and returned as a URL
// Start: dotnet run --project stubs -- PORT   (listens on 127.0.0.1:PORT)
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using BigGustave;

var app = WebApplication.CreateBuilder().Build();
var images = new ConcurrentDictionary<string, byte[]>();

app.MapPost("/v1/responses", Responses);
app.MapPost("/openai/v1/responses", Responses);
app.MapPost("/v1/images/generations", GenerateImage);
app.MapGet("/images/{name}", (string name) =>
    images.TryGetValue(name, out var png) ? Results.File(png, "image/png") : Results.NotFound());

app.Run($"http://127.0.0.1:{args[0]}");

async Task<IResult> Responses(HttpRequest httpRequest)
{
    if (!HasApiKey(httpRequest))
        return Error(401, "You didn't provide an API key.", "invalid_request_error", null);

    var request = (await JsonNode.ParseAsync(httpRequest.Body))!.AsObject();
    var model = (string?)request["model"];
    if (string.IsNullOrWhiteSpace(model))
        return Error(400, "Missing required parameter: 'model'.", "invalid_request_error", "model");

    var items = request["input"]?.AsArray().OfType<JsonObject>().ToList() ?? [];
    // The library sends each message's content as an array of parts.
    var parts = items.Where(item => item["role"] is not null)
        .SelectMany(item => item["content"]!.AsArray().OfType<JsonObject>().Select(part => (Role: (string?)item["role"], Part: part)))
        .ToList();
    var userText = parts.Where(entry => entry.Role == "user" && (string?)entry.Part["type"] == "input_text")
        .Select(entry => (string?)entry.Part["text"])
        .LastOrDefault(text => !string.IsNullOrWhiteSpace(text));
    var imageCount = parts.Count(entry => (string?)entry.Part["type"] == "input_image");
    var fileNames = parts.Where(entry => (string?)entry.Part["type"] == "input_file").Select(entry => (string?)entry.Part["filename"]).ToList();
    var functionOutputs = items.Where(item => (string?)item["type"] == "function_call_output").Select(item => (string?)item["output"]).ToList();
    var effort = (string?)request["reasoning"]?["effort"];
    var tool = request["tools"]?.AsArray().OfType<JsonObject>().FirstOrDefault(tool => (string?)tool["type"] == "function");

    JsonObject output;
    string outputText;
    if (tool is not null && functionOutputs.Count == 0)
    {
        // Asks for the first function, its first parameter (or "input") holding the user's text.
        var parameter = (tool["parameters"]?["properties"] as JsonObject)?.Select(property => property.Key).FirstOrDefault() ?? "input";
        outputText = new JsonObject { [parameter] = userText }.ToJsonString();
        output = new JsonObject
        {
            ["type"] = "function_call", ["id"] = NewId("fc"), ["call_id"] = NewId("call"), ["name"] = (string?)tool["name"],
            ["arguments"] = outputText, ["status"] = "completed"
        };
    }
    else
    {
        var sentences = new List<string>();
        if (userText is not null) sentences.Add($"You said: {userText}");
        if (imageCount > 0) sentences.Add($"Images received: {imageCount}.");
        if (fileNames.Count > 0) sentences.Add($"Files received: {string.Join(", ", fileNames)}.");
        if (functionOutputs.Count > 0) sentences.Add($"Function results: {string.Join(", ", functionOutputs)}.");
        if (effort is not null) sentences.Add($"Reasoning effort: {effort}.");
        outputText = sentences.Count > 0 ? string.Join(" ", sentences) : "Nothing to answer.";
        output = new JsonObject
        {
            ["type"] = "message", ["id"] = NewId("msg"), ["status"] = "completed", ["role"] = "assistant",
            ["content"] = new JsonArray(new JsonObject { ["type"] = "output_text", ["text"] = outputText, ["annotations"] = new JsonArray() })
        };
    }

    var inputTokens = parts.Sum(entry => Words((string?)entry.Part["text"])) + functionOutputs.Sum(Words);
    var outputTokens = Words(outputText);
    var response = new JsonObject
    {
        ["id"] = NewId("resp"), ["object"] = "response", ["created_at"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
        ["status"] = "in_progress", ["model"] = model, ["output"] = new JsonArray(),
        ["previous_response_id"] = (string?)request["previous_response_id"],
        ["reasoning"] = new JsonObject { ["effort"] = effort, ["summary"] = null },
        ["text"] = new JsonObject { ["format"] = request["text"]?["format"]?.DeepClone() ?? new JsonObject { ["type"] = "text" } },
        ["usage"] = null
    };
    var completed = response.DeepClone().AsObject();
    completed["status"] = "completed";
    completed["output"] = new JsonArray(output);
    completed["usage"] = new JsonObject
    {
        ["input_tokens"] = inputTokens, ["input_tokens_details"] = new JsonObject { ["cached_tokens"] = 0 },
        ["output_tokens"] = outputTokens, ["output_tokens_details"] = new JsonObject { ["reasoning_tokens"] = 0 },
        ["total_tokens"] = inputTokens + outputTokens
    };

    if ((bool?)request["stream"] is not true)
        return Results.Content(completed.ToJsonString(), "application/json");

    // Server-sent events: the response is created, its text follows a word at a time, then it completes.
    httpRequest.HttpContext.Response.ContentType = "text/event-stream";
    var sequence = 0;
    async Task Send(string type, JsonObject data)
    {
        data["type"] = type;
        data["sequence_number"] = sequence++;
        await httpRequest.HttpContext.Response.WriteAsync($"event: {type}\ndata: {data.ToJsonString()}\n\n");
        await httpRequest.HttpContext.Response.Body.FlushAsync();
    }

    await Send("response.created", new JsonObject { ["response"] = response });
    if ((string?)output["type"] == "message")
        foreach (Match word in Regex.Matches(outputText, @"\s*\S+"))
            await Send("response.output_text.delta", new JsonObject
            {
                ["item_id"] = (string?)output["id"], ["output_index"] = 0, ["content_index"] = 0, ["delta"] = word.Value
            });
    await Send("response.completed", new JsonObject { ["response"] = completed });
    return Results.Empty;
}

async Task<IResult> GenerateImage(HttpRequest httpRequest)
{
    if (!HasApiKey(httpRequest))
        return Error(401, "You didn't provide an API key.", "invalid_request_error", null);

    var request = (await JsonNode.ParseAsync(httpRequest.Body))!.AsObject();
    var prompt = (string?)request["prompt"] ?? "";
    var model = (string?)request["model"] ?? "dall-e-2";
    var quality = (string?)request["quality"] ?? "auto";
    var size = (string?)request["size"] ?? "1024x1024";
    var dimensions = size == "auto" ? [1024, 1024] : size.Split('x').Select(int.Parse).ToArray();

    // One colour, taken from the prompt, so different prompts give different images.
    var colour = BitConverter.GetBytes(prompt.Aggregate(17, (hash, character) => hash * 31 + character));
    var builder = PngBuilder.Create(dimensions[0], dimensions[1], false);
    for (var y = 0; y < dimensions[1]; y++)
        for (var x = 0; x < dimensions[0]; x++)
            builder.SetPixel(colour[0], colour[1], colour[2], x, y);
    var png = builder.Save();

    var image = new JsonObject { ["revised_prompt"] = $"An image of {prompt}" };
    // dall-e-3 returns a URL unless the image is asked for as base64; the gpt-image models always return base64.
    if (model == "dall-e-3" && (string?)request["response_format"] != "b64_json")
    {
        var name = NewId("img") + ".png";
        images[name] = png;
        image["url"] = $"{httpRequest.Scheme}://{httpRequest.Host}/images/{name}";
    }
    else
    {
        image["b64_json"] = Convert.ToBase64String(png);
    }

    var reply = new JsonObject
    {
        ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["data"] = new JsonArray(image),
        ["quality"] = quality, ["size"] = size
    };
    if (model.StartsWith("gpt-image", StringComparison.Ordinal))
    {
        var promptTokens = Words(prompt);
        // Output tokens grow with the image's area and its quality.
        var imageTokens = dimensions[0] * dimensions[1] / 4096 * quality switch { "low" => 1, "high" => 16, _ => 4 };
        reply["background"] = "opaque";
        reply["output_format"] = "png";
        reply["usage"] = new JsonObject
        {
            ["input_tokens"] = promptTokens,
            ["input_tokens_details"] = new JsonObject { ["image_tokens"] = 0, ["text_tokens"] = promptTokens, ["audio_tokens"] = 0 },
            ["output_tokens"] = imageTokens,
            ["output_tokens_details"] = new JsonObject { ["image_tokens"] = imageTokens, ["text_tokens"] = 0, ["audio_tokens"] = 0 },
            ["total_tokens"] = promptTokens + imageTokens
        };
    }

    return Results.Content(reply.ToJsonString(), "application/json");
}

static bool HasApiKey(HttpRequest request) =>
    request.Headers.Authorization.ToString().StartsWith("Bearer ", StringComparison.Ordinal) &&
    request.Headers.Authorization.ToString().Length > "Bearer ".Length ||
    !string.IsNullOrWhiteSpace(request.Headers["api-key"]);

static IResult Error(int status, string message, string type, string? param) =>
    Results.Json(new { error = new { message, type, param, code = (string?)null } }, statusCode: status);

static string NewId(string prefix) => $"{prefix}_{Guid.NewGuid():N}";

static int Words(string? text) => string.IsNullOrWhiteSpace(text) ? 0 : Regex.Matches(text, @"\S+").Count;
