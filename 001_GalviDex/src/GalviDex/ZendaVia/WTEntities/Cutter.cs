namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// The cutter of a tool or part, under the key of its owner.
    /// </summary>
    public class Cutter
    {
        public int Nr { get; protected set; }
        public string Description { get; set; }
    }
}
