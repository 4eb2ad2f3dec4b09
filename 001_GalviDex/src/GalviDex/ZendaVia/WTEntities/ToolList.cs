/*
 * The header row of a tool list in ToolLists, keyed by Nr. Each property with a DBField attribute
 * stands for a column of that row, and the nullable ones can hold no value.
 */
using System;
using GalviDex.Base;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// The header of a tool list (table ToolLists); its entries are ToolListToolExt.
    /// </summary>
    [DBTable("ToolLists", "Nr")]
    public class ToolList : WTDataBound
    {
        /// <summary>
        /// Passes the provider and the key nr on to WTDataBound unchanged.
        /// </summary>
        public ToolList(WTDataProvider wtdp, long nr) : base(wtdp, nr)
        {
        }

        /// <summary>
        /// Marked DBFieldInt and kept as the enum's int value, so Edit is 0.
        /// </summary>
        [DBFieldInt]
        public RevisionStates RCState { get; set; }

        [DBFieldString]
        public string Ident { get; set; }

        [DBFieldDateTime]
        public DateTime? GDate { get; set; }

        [DBFieldString]
        public string GSign { get; set; }

        [DBFieldDateTime]
        public DateTime? MDate { get; set; }

        [DBFieldString]
        public string MSign { get; set; }

        [DBFieldString]
        public string Descript { get; set; }

        [DBFieldString]
        public string Who { get; set; }

        [DBFieldInt]
        public int? MachineNr { get; set; }

        [DBFieldString]
        public string NCP { get; set; }

        [DBFieldString]
        public string Order { get; set; }

        [DBFieldInt]
        public int? MatClassNr { get; set; }

        [DBFieldInt]
        public int? MaterialNr { get; set; }
    }
}
