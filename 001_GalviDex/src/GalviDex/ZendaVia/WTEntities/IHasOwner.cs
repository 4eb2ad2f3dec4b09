namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// An entity that belongs to an owner.
    /// </summary>
    public interface IHasOwner
    {
        short OwnerNr { get; set; }
    }
}
