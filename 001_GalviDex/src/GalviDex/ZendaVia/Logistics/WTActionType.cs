using GalviDex.Base;

namespace GalviDex.ZendaVia.Logistics
{
    /// <summary>
    /// A type of logistics action (table ActionTypes).
    /// </summary>
    [DBTable("ActionTypes", "Nr")]
    public class WTActionType : WTDataBound
    {
        public WTActionType() : base(WTApplication.WTDP, 0)
        {
        }

        public void Load(int nr, int cascadeLevel)
        {
            Nr = nr;
            FillData(cascadeLevel > 0);
        }
    }
}
