// Stand-in for the Rate Box plugin (PaperPlaneTools.RateBox): the rate-the-game box is not drawn; its texts are
// written to the log and each showing is counted.
namespace PaperPlaneTools
{
    public class RateBox
    {
        private static readonly RateBox instance = new RateBox();

        private RateBox()
        {
        }

        public static RateBox Instance
        {
            get { return instance; }
        }

        public RateBoxTextSettings DefaultTextSettings { get; set; } = new RateBoxTextSettings();

        // How many times Show was called (for tests to read).
        public int ShowCount { get; private set; }

        public void Show()
        {
            RateBoxTextSettings text = DefaultTextSettings ?? new RateBoxTextSettings();
            ShowCount++;
            UnityEngine.Debug.Log("Rate box: title '" + text.Title + "', message '" + text.Message
                + "', buttons '" + text.RateButtonTitle + "' / '" + text.PostponeButtonTitle + "'.");
        }
    }
}
