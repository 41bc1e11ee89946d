using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Common.DataObject
{
    /// <summary>
    /// Base of every data object: raises PropertyChanged so that the desktop program's grids and
    /// forms can bind to the objects.
    /// </summary>
    public abstract class BaseDOType : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after a property takes a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value in the field and raises PropertyChanged, when the value differs from
        /// the one the field holds.
        /// </summary>
        /// <returns>true, if the value changed</returns>
        protected bool SetNotifyingProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
