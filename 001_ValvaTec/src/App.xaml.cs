using System.Windows;

namespace ValvaTec
{
	/// <summary>
	/// Holds the application resources of App.xaml (window style, page templates).
	/// </summary>
	public partial class App : Application
	{
	}
}
