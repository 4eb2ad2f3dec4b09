namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// States of the bookings in Actions (State); an active purchase is still on order.
    /// </summary>
    public enum WTActionStates
    {
        Active = 1
    }
}
