/*
 * Binds data taken from a service found by SourceName. AwakeEx finishes only after both the base
 * initialization and GetService are done. GetData then passes Source to an overload that
 * subclasses must override, since the default throws NotImplementedException.
 */
using System.Collections;
using UnityEngine;

namespace TordeRel
{    
    public class ServiceToBinding<TService, TData> : Binding<TData>
        where TService : class, IDependencyObject
    {
        [SerializeField]
        private string SourceName;

        [Injected]
        protected TService Source;

        protected override IEnumerable AwakeEx()
        {
            yield return InitializationBehaviour.WaitAll(
                base.AwakeEx(),
                this.GetService(out Source, SourceName)
                );
        }

        protected override TData GetData()
        {
            return GetData(Source);
        }

        protected virtual TData GetData(TService source)
        {
            throw new System.NotImplementedException();
        }
    }
}
