/*
 * Turns a bound value into a visibility flag for the Visibility base. AwakeEx requests the source
 * binding through GetService, using the serialized name, before running the base awake. On each
 * service change, OnServiceChanged maps the bound data through the overridable GetVisibility and
 * passes the result to SetVisible, or passes null while the source is unbound.
 */
using System.Collections;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace TordeRel
{
    public class BindingVisibility<TSource> : Visibility
    {
        [SerializeField] protected string SourceName;

        [Injected] protected IBinding<TSource> Source;

        protected override IEnumerable AwakeEx()
        {
            GetService(out Source, SourceName);

            return base.AwakeEx();
        }

        protected override void OnServiceChanged()
        {
            base.OnServiceChanged();
            if (Source.IsBound)
            {
                SetVisible(GetVisibility(Source.Data));
            }
            else
            {
                // An unbound source passes null, which is a third state distinct from shown or
                // hidden.
                SetVisible(null);
            }
        }

        /// <summary>
        /// By default every value maps to hidden; subclasses replace this mapping.
        /// </summary>
        protected virtual bool GetVisibility(TSource source)
        {
            return false;
        }
    }

    public class BoolVisibility : BindingVisibility<bool>
    {
        protected override bool GetVisibility(bool source)
        {
            return source;
        }
    }

    public class IntVisibility : BindingVisibility<int>
    {
        [SerializeField] private int _min;
        /// <summary>
        /// The range is inclusive at both ends; with the defaults 0 and int.MaxValue, -1 hides and
        /// 0 shows.
        /// </summary>
        [SerializeField] private int _max = int.MaxValue;

        protected override bool GetVisibility(int source)
        {
            return source >= _min && source <= _max;
        }
    }

    public class IsEvenIntVisibility : BindingVisibility<int>
    {
        /// <summary>
        /// Negative values work too: -4 % 2 is 0, so it shows, while -3 % 2 is -1, so it hides.
        /// </summary>
        protected override bool GetVisibility(int i)
        {
            //https://dotnetfunda.com/articles/show/494/how-to-identify-an-integer-value-is-odd-or-create
            return i % 2 == 0;
        }
    }

    public class NullableBoolVisibility : BindingVisibility<bool?>
    {
        protected override bool GetVisibility(bool? source)
        {
            return source.Value;
        }
    }
}
