/*
 * Base for the DTOs that raise PropertyChanged; a derived setter calls OnPropertyChanged, which
 * fills in the calling property's name and notifies any subscribers.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SLDWebBlazor.Shared.Dtos;

[Serializable]
public abstract class DTOBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
