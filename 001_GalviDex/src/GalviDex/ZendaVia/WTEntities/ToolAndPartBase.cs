using System.Data;
using System.Data.Common;
using GalviDex.Base;

namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// Base of the tools and parts: their description, the catalogue data they share, their
    /// cutter, cutting data and revisions.
    /// </summary>
    public abstract class ToolAndPartBase : WTDataBound
    {
        protected PartCutDataList _CutDataList;
        protected PartCutDataList10 _CutDataList10;
        protected Cutter _TPCutter;

        protected ToolAndPartBase()
        {
        }

        protected ToolAndPartBase(WTDataProvider wtdp, long nr) : base(wtdp, nr)
        {
        }

        [DBFieldString]
        public string Descript { get; set; }

        #region Cutter and cutting data
        /// <summary>
        /// The key the cutting data are kept under.
        /// </summary>
        protected abstract int CutDataListParentValue { get; }

        /// <summary>
        /// The cutter, kept once it is made.
        /// </summary>
        public virtual Cutter TPCutter
        {
            get { return _TPCutter; }
            set { _TPCutter = value; }
        }

        public abstract string CutDataWTReportingLocation { get; }

        public abstract string CutDataEntityDescription { get; }
        #endregion

        #region Revisions
        public abstract string GetRevisionEntityFieldName();

        public abstract string GetRevisionEntityName();

        public abstract string GetRevisionEntityDescription();

        public abstract string GetRevisionsTableName();

        public abstract RevisionBase GetRevisionInstance(WTDataProvider wtdp, int nr);
        #endregion

        #region Cascaded writes
        public abstract bool HasCascaded();

        public abstract DbCommand GetCascadedCommand();
        #endregion

        /// <summary>
        /// Takes over the catalogue's description; the entities take their own fields after it.
        /// </summary>
        public virtual void ReplaceDataFromCatalog(DataRow dr)
        {
            Descript = WTDataProvider.GetFieldValueAsString(dr, "Descript");
        }
    }
}
