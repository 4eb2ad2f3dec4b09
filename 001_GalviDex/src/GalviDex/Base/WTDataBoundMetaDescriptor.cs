namespace GalviDex.Base
{
    public static class WTDataBoundMetaDescriptor
    {
        /// <summary>
        /// The command parameter of a column: "ID" gives "@ID".
        /// </summary>
        public static string FieldNameToParamName(string fieldName)
        {
            return "@" + fieldName;
        }
    }
}
