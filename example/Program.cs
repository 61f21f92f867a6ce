// Example: registers the library, points it at the API given on the command line (the stand-in in
// stubs/ on this machine), asks one question, streams a second answer and generates one image.
// Run: dotnet run --project example -- http://127.0.0.1:PORT/
using Microsoft.Extensions.DependencyInjection;
using OpenAI.TalvoVio.Chat.AIModels;
using ChatRole = OpenAI.TalvoVio.Chat.Enums.Role;
using OpenAI.TalvoVio.Chat.Models.Pricing;
using OpenAI.TalvoVio.Chat.Models.Requests;
using OpenAI.TalvoVio.Chat.Models.Responses;
using OpenAI.TalvoVio.Images.AiModels;
using OpenAI.TalvoVio.Images.AiModels.Options.Quality;
using OpenAI.TalvoVio.Images.AiModels.Options.Size;
using OpenAI.TalvoVio.Images.Models;
using OpenAI.TalvoVio.OpenAIMedia;

var services = new ServiceCollection();
services.AddOpenAIMedia(
    new OpenAIMediaConfiguration { ApiKey = "example-key", OpenAIBaseUrl = args[0] },
    options => options.ModelsPricing.Add(new ModelPricing
    {
        ModelId = Gpt4oMini.Id,
        InputTokensPrice_USD_1M = 0.15m,
        CachedInputTokensPrice_USD_1M = 0.075m,
        OutputTokensPrice_USD_1M = 0.60m
    }));

using var provider = services.BuildServiceProvider();
using var scope = provider.CreateScope();
var media = scope.ServiceProvider.GetRequiredService<OpenAIMediaService>();

var question = new ChatRequest(Gpt4oMini.Instance, [new Input(ChatRole.User, [new TextContent("What is the capital of France?")])]);
var answer = await media.ChatClient.GetResponseAsync(question);
Console.WriteLine($"Answer: {answer.GetResponseText()}");
Console.WriteLine($"Cost: {answer.TokensUsage?.TotalCost} USD for {answer.TokensUsage?.TotalTokens} tokens");

var story = new ChatRequest(Gpt4oMini.Instance, [new Input(ChatRole.User, [new TextContent("Tell me a short story about a lighthouse.")])]);
Console.Write("Streamed:");
await foreach (var piece in media.ChatClient.StreamResponseEnumerableAsync(story))
{
    Console.Write(piece.GetResponseText() is { Length: > 0 } text ? $" [{text}]" : $"{Environment.NewLine}Cost: {piece.TokensUsage?.TotalCost} USD");
}
Console.WriteLine();

var image = await media.ImageClient.GenerateAsync(
    new ImageRequest("A lighthouse at dusk", GptImage1.Instance, ImageModelSize._1024x1024, ImageModelQuality.Low));
await File.WriteAllBytesAsync("lighthouse.png", image.Base64!);
Console.WriteLine($"Image: lighthouse.png, {image.Base64!.Length} bytes, {image.Size}, {image.Usage?.TotalTokens} tokens");
