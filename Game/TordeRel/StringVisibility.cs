/*
 * Shows the children when a bound string equals a match value. The match defaults to the
 * GameObject's own name while it is left at the sentinel text. AwakeEx waits on both the base
 * awake and the string binding together.
 */
using System.Collections;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace TordeRel
{
    public class StringVisibility : Visibility
    {
        private const string Auto = "GameObject's Name";
        [SerializeField] private string _match = Auto;

        [SerializeField] private string _sourceName;
        [Injected] private IBinding<string> _source;

        protected override IEnumerable AwakeEx()
        {
            if (_match == Auto)
            {
                _match = gameObject.name;
            }

            return WaitAll(
                base.AwakeEx(),
                base.GetService(out _source, _sourceName)
            );
        }

        protected override void OnServiceChanged()
        {
            base.OnServiceChanged();

            SetVisible(_source.Data == _match);
        }
    }
}
