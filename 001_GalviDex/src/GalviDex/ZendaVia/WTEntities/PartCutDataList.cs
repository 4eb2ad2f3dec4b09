using GalviDex.Base;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// The cutting data of a part in databases below version 6. It is empty until loaded;
    /// nothing in the library loads it.
    /// </summary>
    public class PartCutDataList
    {
        public PartCutDataList(WTDataProvider wtdp, int partId)
        {
        }
    }
}
