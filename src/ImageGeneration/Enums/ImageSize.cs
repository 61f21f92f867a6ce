using System.ComponentModel;

namespace OpenAI.TalvoVio.ImageGeneration.Enums
{
    /// <summary>
    /// Specifies the size of the generated image.
    /// </summary>
    public enum ImageSize
    {
        /// <summary>
        /// Represents an image size of 1024x1024 pixels.
        /// </summary>
        [Description("1024x1024")]
        _1024x1024,

        /// <summary>
        /// Represents an image size of 1024x1792 pixels.
        /// </summary>
        [Description("1024x1792")]
        _1024x1792,

        /// <summary>
        /// Represents an image size of 1792x1024 pixels.
        /// </summary>
        [Description("1792x1024")]
        _1792x1024
    }
}
