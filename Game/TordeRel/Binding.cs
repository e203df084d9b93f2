using System.Collections.Generic;

namespace TordeRel
{
    /// <summary>
    /// A computed value: on each OnServiceChanged, Data = GetData() and the binding is bound; a
    /// changed value raises SetChanged for its own dependents.
    /// </summary>
    public class Binding<T> : InitializationBehaviour, IBinding<T>
    {
        public bool IsBound { get; protected set; }

        public T Data { get; protected set; }

        protected virtual T GetData()
        {
            return Data;
        }

        protected override void OnServiceChanged()
        {
            base.OnServiceChanged();
            var data = GetData();
            var changed = !IsBound || !EqualityComparer<T>.Default.Equals(data, Data);
            Data = data;
            IsBound = true;
            if (changed)
            {
                SetChanged();
            }
        }
    }
}
