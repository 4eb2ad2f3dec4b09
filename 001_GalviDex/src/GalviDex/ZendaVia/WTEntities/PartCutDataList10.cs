using GalviDex.Base;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// The cutting data of a part in databases of version 6 and later. It is empty until loaded;
    /// nothing in the library loads it.
    /// </summary>
    public class PartCutDataList10
    {
        public PartCutDataList10(WTDataProvider wtdp, int partId)
        {
        }
    }
}
