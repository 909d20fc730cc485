using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Printery.Model
{
    /// <summary>
    /// Base of the entities: Set raises PropertyChanged only when the value really changes, and
    /// Clone makes a shallow copy that does not keep the original's PropertyChanged handlers.
    /// </summary>
    public abstract class ModelBase : INotifyPropertyChanged, ICloneable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            OnPropertyChanged(name);
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public object Clone()
        {
            ModelBase copy = (ModelBase)MemberwiseClone();
            copy.PropertyChanged = null;
            return copy;
        }
    }
}
