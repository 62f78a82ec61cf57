/*
 * Parameterless subclass for the designer; the base receives a null parent window.
 */
using System.Runtime.CompilerServices;

namespace ValvaTec
{
	public class DesignTimeInfoPageViewModel : InfoPageViewModel
	{
		public DesignTimeInfoPageViewModel()
			: base(null)
		{
		}
	}
}
