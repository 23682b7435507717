/*
 * Base class that raises PropertyChanged for data binding, filling in the caller's member name
 * when no name is passed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MyAdsPoster.ViewModels
{
    public class BaseViewModel :INotifyPropertyChanged 
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
           PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
