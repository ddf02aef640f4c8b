using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// A book of a term course section. Raises PropertyChanged on every field change so the owner
/// can track which fields were edited.
/// </summary>
public class TermCourseSectionBookModel : INotifyPropertyChanged
{
    private bool _addToRegistrationBilling;
    private int _bookId;
    private int _id;
    private string? _name;
    private decimal _price;

    public event PropertyChangedEventHandler? PropertyChanged;

    public bool AddToRegistrationBilling { get => _addToRegistrationBilling; set => Set(ref _addToRegistrationBilling, value); }

    [Range(1, int.MaxValue)]
    public int BookId { get => _bookId; set => Set(ref _bookId, value); }

    public int Id { get => _id; set => Set(ref _id, value); }

    public string? Name { get => _name; set => Set(ref _name, value); }

    public decimal Price { get => _price; set => Set(ref _price, value); }

    private void Set<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
