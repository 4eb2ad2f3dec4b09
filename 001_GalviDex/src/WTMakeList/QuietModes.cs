namespace WTMakeList
{
    /// <summary>
    /// How an existing list is treated without asking: False asks through the dialog, Append
    /// and Overwrite answer the question themselves.
    /// </summary>
    public enum QuietModes
    {
        False,
        True,
        Append,
        Overwrite
    }
}
