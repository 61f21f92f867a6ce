using System.ComponentModel;

namespace OpenAI.TalvoVio.Shared
{
    /// <summary>
    /// Enum representing each model.
    /// </summary>
    public enum OpenAIModel
    {
        /// <summary>
        /// Represents the gpt-4o-mini model.
        /// </summary>
        [Description("gpt-4o-mini")]
        Gpt4oMini,

        /// <summary>
        /// Represents the gpt-4o model.
        /// </summary>
        [Description("gpt-4o")]
        Gpt4o,

        /// <summary>
        /// Represents the gpt-4-turbo model.
        /// </summary>
        [Description("gpt-4-turbo")]
        Gpt4Turbo,

        /// <summary>
        /// Represents the gpt-3.5-turbo model.
        /// </summary>
        [Description("gpt-3.5-turbo")]
        Gpt35Turbo,

        /// <summary>
        /// Represents the o1-mini model.
        /// </summary>
        [Description("o1-mini")]
        o1Mini,

        /// <summary>
        /// Represents the o1-preview model.
        /// </summary>
        [Description("o1-preview")]
        o1Preview,

        /// <summary>
        /// Represents the dall-e-3 model.
        /// </summary>
        [Description("dall-e-3")]
        DallE3,

        /// <summary>
        /// Represents the gpt-4o-mini-search-preview model.
        /// </summary>
        [Description("gpt-4o-mini-search-preview")]
        Gpt4oMiniSearch,

        /// <summary>
        /// Represents the gpt-4.1-nano model.
        /// </summary>
        [Description("gpt-4.1-nano")]
        Gpt4_1Nano,

        /// <summary>
        /// Represents the gpt-4.1-mini model.
        /// </summary>
        [Description("gpt-4.1-mini")]
        Gpt4_1Mini
    }
}
