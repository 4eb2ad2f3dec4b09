namespace GalviDex.ZendaVia
{
    /// <summary>
    /// The material chosen in MaterialForm, or IsCancelled when the user cancelled.
    /// </summary>
    public class MaterialFormResult
    {
        public bool IsCancelled { get; set; }
        public int? MatNr { get; set; }
        public int? ClassNr { get; set; }
    }
}
