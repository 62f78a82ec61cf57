/*
 * Plain design-time sample for the tutorial balloon, with fixed title and body text. Close, back
 * and next are enabled and finish is disabled; the setters raise no change notifications.
 */
using System.Runtime.CompilerServices;

namespace ValvaTec
{
	public class DesignTimeTutorialBalloonViewModel
	{
		public string TitleText { get; set; }
		public string BodyText { get; set; }
		public bool CanClose { get; set; }
		public bool CanBack { get; set; }
		public bool CanNext { get; set; }
		public bool CanFinish { get; set; }

		public DesignTimeTutorialBalloonViewModel()
		{
			TitleText = @"Einstellungen";
			BodyText = @"This article will explain the Grid Layout in XAML. A very simple tutorial.";

			CanClose = true;
			CanBack = true;
			CanNext = true;
			CanFinish = false;
		}
	}
}
