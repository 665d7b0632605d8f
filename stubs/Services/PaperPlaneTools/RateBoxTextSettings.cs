// Stand-in for the Rate Box plugin (PaperPlaneTools.RateBoxTextSettings): the texts of the rate-the-game box.
namespace PaperPlaneTools
{
    public class RateBoxTextSettings
    {
        public string Title { get; set; } = string.Empty;

        public string Message { get; set; } = string.Empty;

        public string RateButtonTitle { get; set; } = string.Empty;

        public string PostponeButtonTitle { get; set; } = string.Empty;
    }
}
