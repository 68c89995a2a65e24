/*
 * Presents a list of TSource objects as a list of TProxy: reads upcast each item, writes downcast
 * it, and the remaining conversion always throws.
 */
using System;
using System.Collections;

namespace ELMEVEX.Collections.ObjectModel
{
    public class CastProxyList<TSource, TProxy> : TransformProxyList<TSource, TProxy> where TSource : class, TProxy where TProxy : class
    {
        public CastProxyList(IList sourceCollection) : base(sourceCollection, x => x, x => { throw new InvalidCastException(); }, x => (TSource)x)
        { }
    }
}
