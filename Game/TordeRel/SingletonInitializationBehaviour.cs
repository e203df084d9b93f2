using System.Collections;

namespace TordeRel
{
    /// <summary>
    /// An InitializationBehaviour with one registered instance. It registers when the base AwakeEx
    /// runs (a later one replaces an earlier one) and unregisters in OnDestroyEx.
    /// </summary>
    public class SingletonInitializationBehaviour<T> : InitializationBehaviour
        where T : SingletonInitializationBehaviour<T>
    {
        private static T _instance;

        /// <summary>
        /// Null when there is none or it was destroyed.
        /// </summary>
        public static T instance
        {
            get { return _instance != null ? _instance : null; }
        }

        public static bool DoesSingletonInstanceExist()
        {
            return _instance != null;
        }

        protected override IEnumerable AwakeEx()
        {
            _instance = (T)this;
            return base.AwakeEx();
        }

        protected override void OnDestroyEx()
        {
            if (_instance == this)
            {
                _instance = null;
            }
            base.OnDestroyEx();
        }
    }
}
