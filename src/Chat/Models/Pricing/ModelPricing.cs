/*
 * Holds one model's token prices, which the property names give as US dollars per million tokens,
 * with data-annotation validation attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace OpenAI.TalvoVio.Chat.Models.Pricing;

public sealed class ModelPricing
{
    [Required] public string ModelId { get; set; } = string.Empty;
    /// <summary>
    /// Range bounds are inclusive, so 0 and 1000 pass validation while negatives fail.
    /// </summary>
    [Range(0, 1000)] public decimal InputTokensPrice_USD_1M { get; set; }
    [Range(0, 1000)] public decimal CachedInputTokensPrice_USD_1M { get; set; }
    [Range(0, 1000)] public decimal OutputTokensPrice_USD_1M { get; set; }
}
