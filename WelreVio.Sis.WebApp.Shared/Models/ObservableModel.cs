using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// A model that tells its listeners which property changed, so an editor can keep the names of the
/// fields a user changed.
/// </summary>
public abstract class ObservableModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>Stores a new value and raises PropertyChanged when it differs from the old one.</summary>
    protected void Set<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return;
        }

        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
