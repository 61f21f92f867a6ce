/*
 * Base for per-model request checks: callers pass a ChatRequest and an errors dictionary to
 * Validate, which forwards to the subclass's ValidateModel to record any problems.
 */
using OpenAI.TalvoVio.Chat.Models;

namespace OpenAI.TalvoVio.Chat.AiModels;

public abstract class ChatModel
{
    internal abstract string ModelId { get; }
    internal abstract ChatModel ModelInstance { get; }

    protected abstract void ValidateModel(ChatRequest request, Dictionary<string, string> errors);
    
    internal void Validate(ChatRequest request, Dictionary<string, string> errors) => ValidateModel(request, errors);
}
