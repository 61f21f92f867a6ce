using System.ComponentModel;

namespace OpenAI.TalvoVio.ImageGeneration.Enums
{
    /// <summary>
    /// Specifies the quality of the generated image.
    /// </summary>
    public enum ImageQuality
    {
        /// <summary>
        /// Represents standard image quality.
        /// </summary>
        [Description("standard")]
        Standard,

        /// <summary>
        /// Represents high-definition image quality.
        /// </summary>
        [Description("hd")]
        HD
    }
}
