using GalviDex.Base;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// The cutter of the part with the given ID.
    /// </summary>
    public class PartCutter : Cutter
    {
        public PartCutter(WTDataProvider wtdp, int partId)
        {
            Nr = partId;
        }

        public void FillFromPart(Part part)
        {
            Description = part.CutDataEntityDescription;
        }
    }
}
