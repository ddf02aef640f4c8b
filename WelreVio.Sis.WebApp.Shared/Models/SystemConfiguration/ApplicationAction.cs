using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One application action (a menu entry roles are granted against) and the rule a role has on
/// it. A change of a rule flag raises PropertyChanged.
/// </summary>
public class ApplicationAction : INotifyPropertyChanged
{
    private bool _isAllowed;
    private bool _isDenied;
    private bool _isReadonly;

    public event PropertyChangedEventHandler? PropertyChanged;

    public int Id { get; set; }

    public string? AppKey { get; set; }

    public string? ActionType { get; set; }

    public string? ActionName { get; set; }

    public string? DisplayName { get; set; }

    public string? AreaName { get; set; }

    public bool IsAllowed
    {
        get => _isAllowed;
        set => SetField(ref _isAllowed, value);
    }

    public bool IsDenied
    {
        get => _isDenied;
        set => SetField(ref _isDenied, value);
    }

    public bool IsReadonly
    {
        get => _isReadonly;
        set => SetField(ref _isReadonly, value);
    }

    private void SetField(ref bool field, bool value, [CallerMemberName] string? propertyName = null)
    {
        if (field == value)
        {
            return;
        }
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
