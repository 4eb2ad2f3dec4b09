/*
 * Part is a database-mapped part record with change-notifying properties, per-site stock records
 * and stock checks against action history. Each property setter raises a change event only when
 * the value really changes, and the DB attributes map the properties to columns of the Parts
 * table. The SiteParts list is loaded lazily, and most site-related members work through the site
 * part of Site.CurrentNr. Stock can be rebuilt from the Actions table and written back with
 * AreStockValuesCorrupted followed by FixStockValues. Catalog import sets the key fields through
 * FillDataFromCatalog and then the other fields through ReplaceDataFromCatalog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Collections;

using GalviDex.Base;


namespace GalviDex.ZendaVia.WTEntities
{
    /// <summary>
    /// Maps the class to the Parts table with ID as the key column, so insert, delete and revision
    /// lookups all go through ID rather than Nr.
    /// </summary>
    [DBTable("Parts", "ID", KeyName = "ID")]
    public class Part : ToolAndPartBase, IUpdatableFromCat, IHasOwner
    {
        readonly AppUserSelections AUS = AppUserSelections.GetInstance();

        #region Constructors

        public Part()
            : base()
        {
        }

        /// <summary>
        /// The base is always given 0, and activeNr becomes ID through Convert.ToInt32, which
        /// throws OverflowException for values outside the int range.
        /// </summary>
        public Part(WTDataProvider wtdp, long activeNr)
            : base(wtdp, 0)
        {
            ID = Convert.ToInt32(activeNr);

            UID = null;
            UNr = null;
            // Starting UMDate at the minimum constant rather than null means the catalog import's
            // date comparison takes any later catalog date.
            UMDate = WTConst.DATETIME_MIN_VALUE;

            EntityName = "Part";

            // The else belongs to the version check, so a null provider creates neither cut data
            // list; providers with major version below 6 get PartCutDataList and all others
            // PartCutDataList10, both built on WTDP.
            if (wtdp != null)
                if (wtdp.Version.Major < 6)
                    _CutDataList = new PartCutDataList(WTDP, 0);
                else
                    _CutDataList10 =
                        new PartCutDataList10(WTDP, 0);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overridden only to attach the non-copyable DB field attribute; the value itself is kept
        /// by the base.
        /// </summary>
        [DBFieldLong(Copyable = false)]
        public override long Nr
        { get => base.Nr; set => base.Nr = value; }

        [DBFieldInt(Copyable = false)]
        public int ID { get; set; }

        /// <summary>
        /// Cut data lists are tied to this part through its ID, not through Nr.
        /// </summary>
        protected override int CutDataListParentValue
        {
            get
            {
                return ID;
            }
        }

        private float _ZMin = 0;
        [DBFieldFloat]
        public float ZMin
        {
            get
            { return _ZMin; }
            set
            {
                // Assigning the current value again raises no event; this guard is repeated in
                // every notifying setter below.
                if (value != _ZMin)
                {
                    _ZMin = value;
                    OnPropertyChanged("ZMin");
                }
            }
        }

        private string _MID;
        [DBFieldString]
        public string MID
        {
            get
            { return _MID; }
            set
            {
                if (value != _MID)
                {
                    _MID = value;
                    OnPropertyChanged("MID");
                }
            }
        }

        private string _Adapt;
        [DBFieldString(DefaultValue = null)]
        public string Adapt
        {
            get
            { return _Adapt; }
            set
            {
                if (value != _Adapt)
                {
                    _Adapt = value;
                    OnPropertyChanged("Adapt");
                }
            }
        }

        private string _UID;
        [DBFieldString(DefaultValue = null)]
        public string UID
        {
            get
            { return _UID; }
            set
            {
                if (value != _UID)
                {
                    _UID = value;
                    OnPropertyChanged("UID");
                }
            }
        }

        private int? _UNr = null;
        [DBFieldInt(DefaultValue = null)]
        public int? UNr
        {
            get
            { return _UNr; }
            set
            {
                if (value != _UNr)
                {
                    _UNr = value;
                    OnPropertyChanged("UNr");
                }
            }
        }

        private bool _Cutter;
        [DBFieldBool]
        public bool Cutter
        {
            get
            { return _Cutter; }
            set
            {
                if (value != _Cutter)
                {
                    _Cutter = value;
                    OnPropertyChanged("Cutter");
                }
            }
        }

        /// <summary>
        /// UMDate and USign are plain auto-properties and raise no change event; they are set
        /// mainly by the catalog import below.
        /// </summary>
        [DBFieldDateTime(DefaultValue = null)]
        public DateTime? UMDate { get; set; }

        [DBFieldString(DefaultValue = null)]
        public string USign { get; set; }

        private short _OwnerNr = 0;
        [DBFieldShort(DefaultValue = null)]
        public short OwnerNr
        {
            get
            { return _OwnerNr; }
            set
            {
                if (value != _OwnerNr)
                {
                    _OwnerNr = value;
                    OnPropertyChanged("OwnerNr");
                }
            }
        }

        private bool _MeasurePoint;
        [DBFieldBool]
        public bool MeasurePoint
        {
            get
            { return _MeasurePoint; }
            set
            {
                if (value != _MeasurePoint)
                {
                    _MeasurePoint = value;
                    OnPropertyChanged("MeasurePoint");
                }
            }
        }

        private float? _SpinArc;
        [DBFieldFloat(DefaultValue = null)]
        public float? SpinArc
        {
            get
            { return _SpinArc; }
            set
            {
                if (value != _SpinArc)
                {
                    _SpinArc = value;
                    OnPropertyChanged("SpinArc");
                }
            }
        }

        private short? _SpinDir;
        /// <summary>
        /// SpinDir and PackageSize default to 1 at the column level, while the other nullable
        /// fields default to null.
        /// </summary>
        [DBFieldShort(DefaultValue = (short)1)]
        public short? SpinDir
        {
            get
            { return _SpinDir; }
            set
            {
                if (value != _SpinDir)
                {
                    _SpinDir = value;
                    OnPropertyChanged("SpinDir");
                }
            }
        }

        private float? _NeckDia;
        [DBFieldFloat(DefaultValue = null)]
        public float? NeckDia
        {
            get
            { return _NeckDia; }
            set
            {
                if (value != _NeckDia)
                {
                    _NeckDia = value;
                    OnPropertyChanged("NeckDia");
                }
            }
        }

        private float? _UseLength;
        [DBFieldFloat(DefaultValue = null)]
        public float? UseLength
        {
            get
            { return _UseLength; }
            set
            {
                if (value != _UseLength)
                {
                    _UseLength = value;
                    OnPropertyChanged("UseLength");
                }
            }
        }

        private string _InfoLink1;
        [DBFieldString(DefaultValue = null)]
        public virtual string InfoLink1
        {
            get
            { return _InfoLink1; }
            set
            {
                if (value != _InfoLink1)
                {
                    _InfoLink1 = value;
                    OnPropertyChanged("InfoLink1");
                }
            }
        }

        private string _InfoLink2;
        [DBFieldString(DefaultValue = null)]
        public virtual string InfoLink2
        {
            get
            { return _InfoLink2; }
            set
            {
                if (value != _InfoLink2)
                {
                    _InfoLink2 = value;
                    OnPropertyChanged("InfoLink2");
                }
            }
        }

        private string _InfoLink3;
        [DBFieldString(DefaultValue = null)]
        public virtual string InfoLink3
        {
            get
            { return _InfoLink3; }
            set
            {
                if (value != _InfoLink3)
                {
                    _InfoLink3 = value;
                    OnPropertyChanged("InfoLink3");
                }
            }
        }

        private bool _WearPart;
        [DBFieldBool(DefaultValue = false)]
        public bool WearPart
        {
            get
            { return _WearPart; }
            set
            {
                if (value != _WearPart)
                {
                    _WearPart = value;
                    OnPropertyChanged("WearPart");
                }
            }
        }

        private short? _PackageSize;
        [DBFieldShort(DefaultValue = (short)1)]
        public short? PackageSize
        {
            get
            { return _PackageSize; }
            set
            {
                if (value != _PackageSize)
                {
                    _PackageSize = value;
                    OnPropertyChanged("PackageSize");
                }
            }
        }

        private bool _IsUnique;
        [DBFieldBool(DefaultValue = false)]
        public bool IsUnique
        {
            get
            { return _IsUnique; }
            set
            {
                if (value != _IsUnique)
                {
                    _IsUnique = value;
                    OnPropertyChanged("IsUnique");
                }
            }
        }

        private float? _YInfluence;
        [DBFieldFloat(DefaultValue = null)]
        public float? YInfluence
        {
            get
            { return _YInfluence; }
            set
            {
                if (value != _YInfluence)
                {
                    _YInfluence = value;
                    OnPropertyChanged("YInfluence");
                }
            }
        }

        private short? _ArcInfluenceX;
        [DBFieldShort(DefaultValue = null)]
        public short? ArcInfluenceX
        {
            get
            { return _ArcInfluenceX; }
            set
            {
                if (value != _ArcInfluenceX)
                {
                    _ArcInfluenceX = value;
                    OnPropertyChanged("ArcInfluenceX");
                }
            }
        }

        private short? _ArcInfluenceZ;
        [DBFieldShort(DefaultValue = null)]
        public short? ArcInfluenceZ
        {
            get
            { return _ArcInfluenceZ; }
            set
            {
                if (value != _ArcInfluenceZ)
                {
                    _ArcInfluenceZ = value;
                    OnPropertyChanged("ArcInfluenceZ");
                }
            }
        }

        private short? _MasksSubNr;
        [DBFieldShort(DefaultValue = null)]
        public virtual short? MasksSubNr
        {
            get
            { return _MasksSubNr; }
            set
            {
                if (value != _MasksSubNr)
                {
                    _MasksSubNr = value;
                    OnPropertyChanged("MasksSubNr");
                }
            }
        }

        private string _InfoLink;
        [DBFieldString(DefaultValue = null)]
        public string InfoLink
        {
            get
            { return _InfoLink; }
            set
            {
                if (value != _InfoLink)
                {
                    _InfoLink = value;
                    OnPropertyChanged("InfoLink");
                }
            }
        }

        private int? _UClass;
        [DBFieldInt(DefaultValue = null)]
        public int? UClass
        {
            get
            { return _UClass; }
            set
            {
                if (value != _UClass)
                {
                    _UClass = value;
                    OnPropertyChanged("UClass");
                }
            }
        }

        private int _GroupID;
        [DBFieldInt(DefaultValue = null)]
        public int GroupID
        {
            get
            { return _GroupID; }
            set
            {
                if (value != _GroupID)
                {
                    _GroupID = value;
                    OnPropertyChanged("GroupID");
                }
            }
        }

        private int? _PartPicID;
        [DBFieldInt(DefaultValue = null)]
        public virtual int? PartPicID
        {
            get
            { return _PartPicID; }
            set
            {
                if (value != _PartPicID)
                {
                    _PartPicID = value;
                    OnPropertyChanged("PartPicID");
                }
            }
        }

        /// <summary>
        /// Every parameter is filled first and then ID is overwritten with null, so the inserted
        /// row does not carry this instance's ID value.
        /// </summary>
        protected override void AssignValuesToInsertParameters()
        {
            AssignValuesToCommandParameters(InsertCommand);
            AssignValueToCommandParameter(InsertCommand, "ID", null);
        }

        /// <summary>
        /// The insert writes only the Parts row; site parts are added separately through
        /// CreateNewSitePart.
        /// </summary>
        public override int DBInsert()
        {
            var conn = WTDP.GetConnection(true);
            try
            {
                // If the owner key fields do not agree, new keys are issued under the master owner
                // number from the application settings before the parameters are filled, so the
                // insert uses the corrected keys.
                if (!FKOwner.AreOwnerKeysConsistent(this))
                    FKOwner.SetNewKeys(this, AppUserSettings.GetInstance().MasterOwnerNr);

                AssignValuesToInsertParameters();
                return WTDP.ExecuteNonQuery(InsertCommand, conn);
            }
            catch (Exception ex)
            {
                // Any failure, including one raised while the owner keys are repaired, is wrapped
                // with this part's ToString text so the message shows its keys.
                throw new WTDataBoundException(
                    string.Format("DBInsert transaction failed for {0}", this), ex);
            }
            finally
            {
                // The connection is released on both the success path and the failure path.
                WTDP.ReleaseConnection(conn);
            }
        }

        public override int DBUpdate()
        {
            // The base row is updated first, and the returned count comes only from it; the
            // current site's part is written afterwards, which in WTPlus mode is a SitePartAD
            // copy.
            var res = base.DBUpdate();
            var sp = CurrentSitePartAD;

            if (sp != null) sp.DBUpdate();
            return res;
        }

        public override int DBDelete()
        {
            // After the base delete, the current site's entry is removed from the SiteParts list;
            // entries for other sites stay in the list.
            var res = base.DBDelete();
            var sp = CurrentSitePart;
            if (sp != null)
            {
                SiteParts.Remove(sp);
            }
            return res;
        }

        #endregion

        #region SiteParts

        private SitePartsList _SiteParts;
        public SitePartsList SiteParts
        {
            get
            {
                // The list is created once and cached, so changing ID later does not reload it.
                if (_SiteParts == null)
                {
                    _SiteParts = new SitePartsList(WTDP, 0);
                    // Loading is skipped when the new list already reports this ID as its PartID.
                    if (ID != _SiteParts.PartID)
                        _SiteParts.Load(ID);
                }
                return _SiteParts;
            }
        }

        public IEnumerable<BookingInfo> GetSitePartsDataSource()
        {
            // Every site appears because Sites is the left side of the join; sites without a
            // SiteParts row for this part, or without active purchase actions, come back with null
            // columns.
            DataTable allBookingData = WTDP.OpenDataTable(
                "SELECT Sites.Name AS SiteName, Stock, Available, Ordered, Sites.Nr AS SiteNr "
                + "FROM Sites "
                + "LEFT JOIN "
                + "(SELECT SiteParts.SiteNr, Stock, Available, Deb.Ordered AS Ordered "
                + "FROM SiteParts "
                + "LEFT JOIN "
                + "(SELECT SUM(Actions.Debit) AS Ordered, SiteNr, PartId "
                + "FROM (Actions INNER JOIN Accounts ON Actions.AccountNrFrom=Accounts.Nr) "
                + "INNER JOIN Commissions ON Commissions.Nr = Actions.CommissionNr "
                + "WHERE ActionTypeNr=@ActionTypeNr AND Actions.PartId=@PartId1 AND Actions.State=@ActionState "
                + "GROUP BY SiteNr, PartId) "
                + "AS Deb ON "
                + "SiteParts.PartId=Deb.PartId AND SiteParts.SiteNr=Deb.SiteNr "
                + "WHERE SiteParts.PartId=@PartId2) "
                + "AS sp ON sp.SiteNr=Sites.Nr;",
                            new[] { "@ActionTypeNr", "@PartId1", "@ActionState", "@PartId2" },
                            new object[] { WTActionTypes.Purchase, ID, WTActionStates.Active, ID });

            // Null columns become 0, and the rows are ordered by site name before sort orders are
            // assigned.
            var bookingInfos = (
                from dr in allBookingData.AsEnumerable()
                select new BookingInfo()
                {
                    SiteName = dr.Field<string>("SiteName"),
                    SiteNr = dr.Field<int>("SiteNr"),
                    Stock = dr["Stock"] is DBNull ? (short)0 : dr.Field<short>("Stock"),
                    Available = dr["Available"] is DBNull ? (short)0 : dr.Field<short>("Available"),
                    Ordered = dr["Ordered"] is DBNull ? 0 : Convert.ToInt32(dr.Field<object>("Ordered"))
                })
                .OrderBy(bi => bi.SiteName).ToList();

            // Grouping on the constant 0 puts every row into one group to produce the "All sites"
            // total; with no rows there is no group, and First throws.
            var totalBooking = (
                from dr in allBookingData.AsEnumerable()
                group dr by 0 into site
                select new BookingInfo()
                {
                    SiteName = WTLanguage.GetDefaultInstance().GetCaptionSafe(
                        "OBRETIX", "Part", "AllSites", "All sites"),
                    SiteNr = 0,
                    SortOrder = 0,
                    Stock = Convert.ToInt16(site.Sum
                        (dr => dr["Stock"] is DBNull ? 0 : dr.Field<short>("Stock"))),
                    Available = Convert.ToInt16(site.Sum
                        (dr => dr["Available"] is DBNull ? 0 : dr.Field<short>("Available"))),
                    Ordered = site.Sum(dr => dr["Ordered"] is DBNull ? 0 : Convert.ToInt32(dr.Field<object>("Ordered")))
                }
                ).First();

            int homesite = Site.CurrentNr;

            // The total row gets 0, the home site 1, and every other site 2*(index+1) in name
            // order. Example: sites A, B, C with home B give A=2, B=1, C=6, and the result is
            // total, B, A, C.
            for (int s = 0; s < bookingInfos.Count; s++)
            {
                bookingInfos[s].SortOrder = (bookingInfos[s].SiteNr == homesite) ? 1 : 2 * (s + 1);
            }

            bookingInfos.Add(totalBooking);

            return bookingInfos.OrderBy(bi => bi.SortOrder).ToList();
        }

        /// <summary>
        /// Each read runs a fresh search of SiteParts for the current site, creates nothing and
        /// returns null if no entry exists.
        /// </summary>
        public SitePart CurrentSitePart
        {
            get
            {
                return GetSitePart();
            }
        }

        public SitePart CurrentSitePartAD
        {
            get
            {
                if (CurrentSitePart == null)
                    return null;

                // Without WTPlus the list's own instance is returned, so changes to it change the
                // list entry.
                if (!AppSettings.GetInstance().WTPlus) return CurrentSitePart;

                // In WTPlus mode a new SitePartAD copied from the current site part is returned,
                // and edits to it do not reach the instance held in SiteParts.
                var spAD = new SitePartAD(WTDP, 0, 0, true);
                spAD.CopyFrom(CurrentSitePart, true);
                return spAD;
            }
        }

        /// <summary>
        /// With no original, the requested site's existing SitePart is reused, or a new one is
        /// created and added to SiteParts. With an original, that instance itself is prepared for
        /// copying, re-keyed to this part and marked PSUsed. int.MaxValue for siteNr means the
        /// current site.
        /// </summary>
        public SitePart CreateNewSitePart(SitePart originalSitePart = null, int siteNr = int.MaxValue)
        {
            // With no original, GetSitePart has already added a new instance to SiteParts if the
            // site had none, and that instance is then passed to DBAdd below.
            var sp = originalSitePart ?? GetSitePart(siteNr, true);
            if (originalSitePart != null)
                sp.PrepareThisForCopy();

            sp.PartID = ID;
            // int.MaxValue resolves to Site.CurrentNr here in the same way as in GetSitePart.
            sp.SiteNr = (siteNr == int.MaxValue) ? Site.CurrentNr : siteNr;
            if (originalSitePart != null)
                sp.PSUsed = true;
            // DBAdd is called on every path, both for a reused existing entry and for a copied
            // original.
            SiteParts.DBAdd(sp);
            return sp;
        }

        /// <summary>
        /// int.MaxValue stands for the current site, and when several entries share a SiteNr the
        /// first in list order wins.
        /// </summary>
        public SitePart GetSitePart(int siteNr = int.MaxValue, bool createNewInstanceIfMissing = false)
        {
            if (siteNr == int.MaxValue)
                siteNr = Site.CurrentNr;
            try
            {
                return SiteParts.First(sitePart => sitePart.SiteNr == siteNr);
            }
            catch (InvalidOperationException)
            {
                if (createNewInstanceIfMissing)
                {
                    // The new instance is only added to the in-memory list; nothing is written to
                    // the database here.
                    var sp = new SitePart(WTDP, siteNr, ID, true);
                    SiteParts.Add(sp);
                    return sp;
                }

                return null;
            }
        }

        public void UpdateSiteParts(SitePart sp)
        {
            // Entries are matched on both PartID and SiteNr, so a match is replaced at its current
            // position and any other object is appended.
            var index = SiteParts.FindIndex(0, SiteParts.Count,
                                                el => el.PartID == sp.PartID && el.SiteNr == sp.SiteNr);
            if (index > -1)
                SiteParts[index] = sp;
            else
                SiteParts.Add(sp);
        }

        public bool Preferred
        {
            get
            {
                var sp = CurrentSitePart;
                // With no site part for the current site this reads false, and a set is silently
                // dropped; neither direction raises a change event.
                return sp?.Preferred == true;
            }
            set
            {
                var sp = CurrentSitePart;
                if (sp != null)
                    sp.Preferred = value;
            }
        }

        #endregion

        #region Stock Values from History

        /// <summary>
        /// The method is static and queries the default provider, so it works from a part ID alone.
        /// The first query sums Value over the account each action leaves and negates it; the
        /// second sums it over the account each action enters.
        /// </summary>
        public static IDictionary<int, ActionInfo> GetStockValuesFromHistory(int partId, int siteNr = int.MaxValue)
        {
            // The action type 9 subquery keeps an action only if, for some site, fewer than two of
            // its from and to accounts belong to that site, so a type 9 action between two
            // accounts of one site is left out.
            string cmdStockText = string.Format(
                "SELECT -SUM(Value) AS SumValue, ActionTypeNr, SiteNr "
                + "FROM Actions INNER JOIN Accounts ON Actions.AccountNrFrom=Accounts.Nr "
                + "WHERE PartID={0}{1} AND (ActionTypeNr={2} OR ActionTypeNr={3} "
                + "OR (ActionTypeNr={4} AND Actions.Nr IN "
                + "(SELECT DISTINCT Actions.Nr AS ActionNr "
                + "FROM Actions, Accounts "
                + "WHERE (Actions.[AccountNrTo]=Accounts.Nr OR Actions.[AccountNrFrom]=Accounts.Nr) "
                + "AND PartID={0} GROUP BY Actions.Nr, PartID, SiteNr HAVING (3-COUNT(SiteNr))>1))) "
                + "GROUP BY ActionTypeNr, SiteNr ORDER BY SiteNr, ActionTypeNr",
                partId,
                (siteNr == int.MaxValue) ? "" : string.Concat(" AND SiteNr=", siteNr),
                6, 1, 9);
            var dtStockFrom = WTDataProvider.GetDefaultInstance().OpenDataTable(cmdStockText);

            string cmdStockTextTo = string.Format(
                "SELECT SUM(Value) AS SumValue, ActionTypeNr, SiteNr "
                + "FROM Actions INNER JOIN Accounts ON Actions.AccountNrTo=Accounts.Nr "
                + "WHERE PartID={0}{1} AND (ActionTypeNr={2} OR ActionTypeNr={3} OR ActionTypeNr={4} "
                + "OR (ActionTypeNr={5} AND Actions.Nr IN "
                + "(SELECT DISTINCT Actions.Nr AS ActionNr "
                + "FROM Actions, Accounts "
                + "WHERE (Actions.[AccountNrTo]=Accounts.Nr OR Actions.[AccountNrFrom]=Accounts.Nr) "
                + "AND PartID={0} GROUP BY Actions.Nr, PartID, SiteNr HAVING (3-COUNT(SiteNr))>1))) "
                + "GROUP BY ActionTypeNr, SiteNr ORDER BY SiteNr, ActionTypeNr",
                partId,
                (siteNr == int.MaxValue) ? "" : string.Concat(" AND SiteNr=", siteNr),
                5, 4, 2, 9);
            var dtStockTo = WTDataProvider.GetDefaultInstance().OpenDataTable(cmdStockTextTo);

            var stockValues = new Dictionary<int, ActionInfo>();

            // Per site, Stock adds every incoming sum except action type 2, and Available adds all
            // incoming sums. Example: type 5 = 10 and type 2 = 4 give Stock 10 and Available 14.
            foreach (int sitenr in
                    (from row in dtStockTo.AsEnumerable() select row.Field<int>("SiteNr")).Distinct())
            {
                var actInfo = new ActionInfo()
                {
                    Stock = Convert.ToInt16((from row in dtStockTo.AsEnumerable()
                                             where row.Field<int>("SiteNr") == sitenr
                                                 && row.Field<int>("ActionTypeNr") != 2
                                             select Convert.ToInt32(row.Field<object>("SumValue"))).Sum()),
                    Available = Convert.ToInt16((from row in dtStockTo.AsEnumerable()
                                                 where row.Field<int>("SiteNr") == sitenr
                                                 select Convert.ToInt32(row.Field<object>("SumValue"))).Sum())
                };
                stockValues[sitenr] = actInfo;
            }
            // The outgoing sums are already negative and are added here. Continuing the example,
            // type 6 = -3 and type 1 = -2 give Stock 10-3=7 and Available 14-5=9.
            foreach (int sitenr in
                    (from row in dtStockFrom.AsEnumerable() select row.Field<int>("SiteNr")).Distinct())
            {
                if (!stockValues.ContainsKey(sitenr))
                    stockValues[sitenr] = new ActionInfo();

                stockValues[sitenr].Stock += Convert.ToInt16((from row in dtStockFrom.AsEnumerable()
                                                              where row.Field<int>("SiteNr") == sitenr
                                                                  && row.Field<int>("ActionTypeNr") != 1
                                                              select Convert.ToInt32(row.Field<object>("SumValue"))).Sum());

                var s = stockValues[sitenr];
                // Available is nullable; a site created just above starts from zero.
                s.Available = (short?)((s.Available ?? 0) + Convert.ToInt16((from row in dtStockFrom.AsEnumerable()
                                                                     where row.Field<int>("SiteNr") == sitenr
                                                                     select Convert.ToInt32(row.Field<object>("SumValue"))).Sum()));
            }

            // A site with no matching actions in either query has no key in the result.
            return stockValues;
        }

        public bool AreStockValuesCorrupted(out List<SitePart> sitePartsWithHistoryStock, int siteNr = int.MaxValue)
        {
            IDictionary<int, ActionInfo> historyStockValues = GetStockValuesFromHistory(ID, siteNr);

            // A site part counts as wrong when its history values differ, or when it has no
            // history but nonzero Stock or Available. With a specific siteNr, only that site's
            // history is loaded, so any other site part holding stock also counts as wrong.
            bool atLeastOneIsIncorrect = SiteParts.Any(
                sp => (historyStockValues.ContainsKey(sp.SiteNr)
                        && (sp.Stock != historyStockValues[sp.SiteNr].Stock
                            || sp.Available != historyStockValues[sp.SiteNr].Available))
                    || (!historyStockValues.ContainsKey(sp.SiteNr) && (sp.Stock != 0 || sp.Available != 0)));

            // The out list is filled only when a mismatch is found, and then it holds one detached
            // SitePart for every site in the history, not only the mismatched ones.
            sitePartsWithHistoryStock = atLeastOneIsIncorrect
                ? (from s in historyStockValues.Keys
                   select new SitePart(null, s, ID, true)
                   {
                       Stock = historyStockValues[s].Stock,
                       Available = Convert.ToInt16(historyStockValues[s].Available),
                   }).ToList()
                : null;

            return atLeastOneIsIncorrect;
        }

        /// <summary>
        /// Meant to take the list from AreStockValuesCorrupted. Sources for sites missing from
        /// SiteParts are ignored, and each corrected site part is written at once.
        /// </summary>
        public void FixStockValues(IEnumerable<SitePart> sourceSiteParts)
        {
            foreach (var sitePart in SiteParts)
            {
                // Only a source for the same site with different values is picked, and two such
                // sources for one site make SingleOrDefault throw.
                var sourceSitePart = sourceSiteParts.SingleOrDefault(
                    sp => (sitePart.SiteNr == sp.SiteNr
                        && (sitePart.Stock != sp.Stock || sitePart.Available != sp.Available)));
                if (sourceSitePart != null)
                {
                    sitePart.Stock = sourceSitePart.Stock;
                    sitePart.Available = sourceSitePart.Available;
                    sitePart.DBUpdate();
                }
            }
        }
        #endregion

        #region IDataBoundFunctions<Part> Member

        protected override void AssignValuesToDeleteParameters()
        {
            // Binds ID to the key parameter whose name is derived from KeyName.
            DeleteCommand.Parameters[WTDataBoundMetaDescriptor.FieldNameToParamName(KeyName)].Value
                = ID;
        }

        public override Cutter TPCutter
        {
            get
            {
                // The cutter is built on first access with this part's ID and filled from the
                // part's own fields; assigning null forces a rebuild on the next read.
                if (base.TPCutter == null)
                {
                    TPCutter = new PartCutter(WTDP, ID);
                    ((PartCutter)_TPCutter).FillFromPart(this);
                }
                return base.TPCutter;
            }
            set
            {
                base.TPCutter = value;
            }
        }

        public override string CutDataWTReportingLocation
        {
            get
            {
                return "1-Parts";
            }
        }
        #endregion

        #region IParseable functions

        public override string ToString()
        {
            return string.Format("{0}, ID={1}, OwnerNr={2}, UNr={3}, UClass={4}, UID={5}, MID='{6}', GroupID={7}",
                base.ToString(), ID, OwnerNr, UNr, UClass, UID, MID, GroupID);
        }
        #endregion

        #region RevisionsTable handling
        public override string GetRevisionEntityFieldName()
        {
            return "PartID";
        }

        public override string GetRevisionEntityName()
        {
            return "Part";
        }

        public override string CutDataEntityDescription
        {
            get
            {
                // UNr 0 gives the description alone, and UNr 12 gives "12 Descript". A null UNr
                // leaves just the space, giving " Descript".
                return string.Format("{0}{1}", (UNr == 0 && UNr != null) ? "" : UNr + " ", Descript);
            }
        }

        public override string GetRevisionEntityDescription()
        {
            // A null MID adds nothing, so the result starts with the three spaces.
            return MID + "   " + Descript;
        }

        public override string GetRevisionsTableName()
        {
            // A throwaway PartRevision is created only to read its table name.
            return new PartRevision().TableName;
        }

        public override RevisionBase GetRevisionInstance(WTDataProvider wtdp, int nr)
        {
            return new PartRevision(wtdp, nr);
        }
        #endregion

        #region WriteCascaded functions

        /// <summary>
        /// Since this returns false, callers that check it first never reach GetCascadedCommand.
        /// </summary>
        public override bool HasCascaded()
        {
            return false;
        }

        public override DbCommand GetCascadedCommand()
        {
            // Calling this always throws.
            throw new WTEntityException("Error! Part: the method GetCascadedCommand() must not ever be called!");
        }

        #endregion

        #region FillDataFromWTDataSet

        protected override void FillDataFromWTDataSet(WTDataSet wtds)
        {
            // Only the first row of the default table is used, and an empty table throws on that
            // index.
            FillDataFromWTDataSet(wtds.GetDefaultTable().Rows[0]);
        }
        #endregion

        #region IDataBoundFunctions Members
        public WTDataBound GetWTDataBoundInstance(WTDataProvider wtdp, int keyvalue)
        {
            // The key value becomes ID through the constructor, which also picks the cut data list
            // for the provider.
            return new Part(wtdp, keyvalue);
        }

        #endregion

        #region IUpdatableFromCat Members
        /// <summary>
        /// The key fields ID, Nr and OwnerNr are set only here, so ReplaceDataFromCatalog can
        /// refresh an existing part without changing its keys.
        /// </summary>
        public void FillDataFromCatalog(DataRow dr)
        {
            ID = WTDataProvider.GetFieldValueAsInt
                 (dr, "ID");
            Nr = WTDataProvider.GetFieldValueAsInt
                 (dr, "Nr");
            OwnerNr = WTDataProvider.GetFieldValueAsShort
                      (dr, "OwnerNr");
            ReplaceDataFromCatalog(dr);
        }

        public override void ReplaceDataFromCatalog(DataRow dr)
        {
            // The base fields are replaced first, then the part-specific columns.
            base.ReplaceDataFromCatalog(dr);

            MeasurePoint = WTDataProvider.GetFieldValueAsBool
                    (dr, "MeasurePoint");
            SpinArc = WTDataProvider.GetFieldValueAsFloat
                     (dr, "SpinArc");
            SpinDir =
                (short?)WTDataProvider.GetFieldValueAsNullableInt
                    (dr, "SpinDir");
            NeckDia = WTDataProvider.GetFieldValueAsFloat
                     (dr, "NeckDia");
            UseLength = WTDataProvider.GetFieldValueAsFloat
                       (dr, "UseLength");
            InfoLink1 = WTDataProvider.GetFieldValueAsString
                       (dr, "InfoLink1");
            InfoLink2 = WTDataProvider.GetFieldValueAsString
                       (dr, "InfoLink2");
            InfoLink3 = WTDataProvider.GetFieldValueAsString
                       (dr, "InfoLink3");
            WearPart = WTDataProvider.GetFieldValueAsBool
                      (dr, "WearPart");
            PackageSize =
                 (short)WTDataProvider.GetFieldValueAsInt
                    (dr, "PackageSize");
            IsUnique = WTDataProvider.GetFieldValueAsBool
                    (dr, "IsUnique");
            YInfluence = WTDataProvider.GetFieldValueAsFloat
                        (dr, "YInfluence");
            ArcInfluenceX =
                (short)WTDataProvider.GetFieldValueAsInt
                    (dr, "ArcInfluenceX");
            ArcInfluenceZ =
                (short)WTDataProvider.GetFieldValueAsInt
                    (dr, "ArcInfluenceZ");
            MasksSubNr =
                (short)WTDataProvider.GetFieldValueAsInt
                    (dr, "MasksSubNr");
            GroupID = WTDataProvider.GetFieldValueAsInt
                     (dr, "GroupID");
            PartPicID = WTDataProvider.GetFieldValueAsNullableInt
                       (dr, "PartPicID");
            MID = WTDataProvider.GetFieldValueAsString
                 (dr, "MID");
            DateTime dtUMDate = WTDataProvider.GetFieldValueAsDateTime
                 (dr, "UMDate");
            // The modification date and its sign are taken only when the part has no date or the
            // catalog date is later; an equal date keeps the current USign.
            if (!UMDate.HasValue || dtUMDate > UMDate)
            {
                UMDate = dtUMDate;
                USign = WTDataProvider.GetFieldValueAsString
                       (dr, "USign");
            }
        }

        #endregion
        /// <summary>
        /// Sets UMDate on every Parts row of the owner in one statement and returns the affected
        /// count; Part instances already loaded keep their old UMDate.
        /// </summary>
        public static int UpdateUMDateForOwnerParts(DateTime? umDate, short ownerNr)
        {
            const string sqlStr = @"UPDATE Parts SET UMDate=@UMDate WHERE OwnerNr=@OwnerNr;";

            return WTDataProvider.GetDefaultInstance().ExecuteNonQuery(
                GetWTDataProvider().GetCommand(sqlStr,
                    new[] { "@UMDate", "@OwnerNr" }, new object[] { umDate, ownerNr }, false));
        }
    }
}
