/*
 * Settable text for one tutorial balloon: name, title, body text and back/next button captions.
 */
namespace ValvaTec
{
    public class BalloonTutorialSpotViewModel
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Back { get; set; }
        public string Next { get; set; }
    }
}
