namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// The owner key of the entities that belong to an owner.
    /// </summary>
    public static class FKOwner
    {
        /// <summary>
        /// An entity without an owner (OwnerNr 0) is not consistent.
        /// </summary>
        public static bool AreOwnerKeysConsistent(IHasOwner entity)
        {
            return entity.OwnerNr != 0;
        }

        public static void SetNewKeys(IHasOwner entity, short ownerNr)
        {
            entity.OwnerNr = ownerNr;
        }
    }
}
