namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// Types of the bookings in Actions (ActionTypeNr). The stock history counts types 1, 2, 4, 5,
    /// 6 and 9; a purchase is an order and moves no stock.
    /// </summary>
    public enum WTActionTypes
    {
        Purchase = 3
    }
}
