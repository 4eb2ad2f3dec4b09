namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// The stock of a part at one site as its bookings give it.
    /// </summary>
    public class ActionInfo
    {
        public short Stock { get; set; }
        public short? Available { get; set; }
    }
}
