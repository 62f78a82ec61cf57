/*
 * Shared base for the view models, providing design-mode detection and a PropertyChanged event
 * raised by property name.
 */
using System.ComponentModel;
using System.Windows;

namespace ValvaTec
{
  /// <summary>
  /// Basisklasse für alle ViewModels, implementiert PropertyChanged für Databinding.
  /// </summary>
  public class ViewModelBase
  {
    /// <summary>
    /// Queries the designer attached property on a new DependencyObject on each read; outside a
    /// designer it reads false.
    /// </summary>
    protected bool IsInDesignMode { get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); } }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
