/*
 * Holds the accepted image size and quality strings; ImageModel.Validate checks a request's Size
 * and Quality against the All array of the model's option set, using exact, case-sensitive string
 * matching.
 */
namespace OpenAI.TalvoVio.Images.AiModels.Options.Size
{
    public class ImageModelSize : SizeOptions
    {
        public static string _1024x1024 => "1024x1024";
        public static string _1024x1536 => "1024x1536";
        public static string _1536x1024 => "1536x1024";
        public static string Auto => "auto";

        /// <summary>
        /// A new array is built on every read, so changing one caller's array does not change what
        /// validation sees.
        /// </summary>
        public override string[] All => [_1024x1024, _1024x1536, _1536x1024, Auto];
    }

    public abstract class SizeOptions
    {
        public abstract string[] All { get; }
    }
}

namespace OpenAI.TalvoVio.Images.AiModels.Options.Quality
{
    public class ImageModelQuality : QualityOptions
    {
        public static string Low => "low";
        public static string Medium => "medium";
        public static string High => "high";
        public static string Auto => "auto";

        /// <summary>
        /// This Auto is its own member, apart from the size Auto, although both hold "auto".
        /// </summary>
        public override string[] All => [Low, Medium, High, Auto];
    }

    public abstract class QualityOptions
    {
        public abstract string[] All { get; }
    }
}
