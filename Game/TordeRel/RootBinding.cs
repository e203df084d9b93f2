namespace TordeRel
{
    /// <summary>
    /// A binding whose value is set from outside; SetImmediate(null) unbinds it.
    /// </summary>
    public class RootBinding<T> : Binding<T>
    {
        /// <summary>
        /// Stores the value and notifies the dependents now, not at the next synchronization.
        /// </summary>
        public void SetImmediate(T value)
        {
            Data = value;
            IsBound = value != null;
            SetChangedImmediate();
        }

        /// <summary>
        /// Nothing to compute: the value only changes through SetImmediate.
        /// </summary>
        protected override void OnServiceChanged()
        {
        }
    }
}
