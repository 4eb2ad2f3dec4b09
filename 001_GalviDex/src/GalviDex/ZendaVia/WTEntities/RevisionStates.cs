namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// Revision state of an entity; only a list in Edit may be changed.
    /// </summary>
    public enum RevisionStates
    {
        Edit = 0
    }
}
