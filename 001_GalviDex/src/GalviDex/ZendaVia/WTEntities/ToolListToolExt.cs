/*
 * One entry row of ToolList, tying a tool (ToolNr) to a tool list (ToolListNr). The nullable
 * columns can hold no value.
 */
using GalviDex.Base;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// One tool of a tool list (table ToolList).
    /// </summary>
    [DBTable("ToolList", "Nr")]
    public class ToolListToolExt : WTDataBound
    {
        /// <summary>
        /// Starts with key 0; the caller does not give a key.
        /// </summary>
        public ToolListToolExt(WTDataProvider wtdp) : base(wtdp, 0)
        {
        }

        /// <summary>
        /// The Nr of the ToolList header this entry belongs to.
        /// </summary>
        [DBFieldInt]
        public int ToolListNr { get; set; }

        [DBFieldInt]
        public int ToolNr { get; set; }

        [DBFieldInt]
        public int T { get; set; }

        [DBFieldInt]
        public int Revolver { get; set; }

        [DBFieldInt]
        public int Pos { get; set; }

        [DBFieldInt]
        public int? D { get; set; }

        [DBFieldInt]
        public int? H { get; set; }

        [DBFieldFloat]
        public float? OperatingTime { get; set; }

        [DBFieldInt]
        public int? Station { get; set; }

        [DBFieldInt]
        public int? Orientation { get; set; }

        [DBFieldString]
        public string Rem { get; set; }
    }
}
