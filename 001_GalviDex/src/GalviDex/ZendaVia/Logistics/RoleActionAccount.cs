using GalviDex.Base;

namespace GalviDex.ZendaVia.Logistics
{
    /// <summary>
    /// An account that a role books actions of one action type on (table RoleActionAccounts).
    /// </summary>
    [DBTable("RoleActionAccounts", "Nr")]
    public class RoleActionAccount : WTDataBound
    {
        public RoleActionAccount(WTDataProvider wtdp) : base(wtdp, 0)
        {
        }

        [DBFieldInt]
        public int ActionTypeNr { get; set; }
    }
}
