/*
 * An event can only be invoked inside its declaring class, so the implementer passes in its
 * PropertyChanged handler. SetProperty stores the value and raises the event only when the default
 * equality comparer sees a change. CallerMemberName supplies the calling property's name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EasyBackup.Helpers
{
    public static class NotifyPropertyChangedHelper
    {
        public static void RaisePropertyChanged(this INotifyPropertyChanged npc, PropertyChangedEventHandler handler, [CallerMemberName]string propName = null)
        {
            handler?.Invoke(npc, new PropertyChangedEventArgs(propName));
        }

        public static bool SetProperty<T>(this INotifyPropertyChanged npc, PropertyChangedEventHandler handler, ref T storage, T value, [CallerMemberName]string propName = null)
        {
            bool changed = !EqualityComparer<T>.Default.Equals(storage, value);
            if (changed)
            {
                storage = value;
                npc.RaisePropertyChanged(handler, propName);
            }

            return changed;
        }
    }
}
