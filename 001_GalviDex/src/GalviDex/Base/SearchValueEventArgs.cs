using System;

namespace GalviDex.Base
{
    /// <summary>
    /// The value a search form chose, e.g. the key of the selected row (null when none is).
    /// </summary>
    public class SearchValueEventArgs<T> : EventArgs
    {
        public SearchValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
