using System;

namespace ValvaTec
{
    /// <summary>
    /// Abstraction over the main window so navigation can be driven without referencing the
    /// concrete window type.
    /// </summary>
    public interface IAppWindow
    {
        //
        // Summary:
        //     Closes the window.
        void Close();
        //
        // Summary:
        //     Gets or sets the type of the main page rendered inside the window.
        System.Type MainPage { get; set; }

        //
        // Summary:
        //     Goes to the given page.
        //
        // Parameters:
        //   viewModel:
        //     The page to go to.
        void Page(System.Type viewModel);
    }
}
