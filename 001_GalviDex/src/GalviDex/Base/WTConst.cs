using System;

namespace GalviDex.Base
{
    public static class WTConst
    {
        /// <summary>
        /// Stands for "no date".
        /// </summary>
        public static readonly DateTime DATETIME_MIN_VALUE = DateTime.MinValue;
    }
}
