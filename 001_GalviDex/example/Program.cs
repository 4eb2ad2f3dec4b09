/*
 * Runs a stock example against one database. It points DataDirectory at a database file and
 * initializes the application; when no file is given, it loads schema.sql into a new temp
 * database. It then adds sites, accounts and a commission, inserts a part and reads it back by its
 * MID to learn the ID the database gave it. Next it books stock actions and stores two SiteParts
 * with figures set by hand, then prints the overview. AreStockValuesCorrupted compares the
 * SiteParts with the bookings; when they differ, FixStockValues applies the figures from history
 * and the overview and check run again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalviDex.Base;
using GalviDex.ZendaVia.WTEntities;

namespace GalviDexExample
{
    /// <summary>
    /// Books a part in at two sites, stores its SiteParts (one miscounted) and prints its stock
    /// overview and stock check. Argument: a database file made from schema.sql; without one, a
    /// new database in the temp folder.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // A path that is given is made absolute. Otherwise a GUID in "N" format (32 hex
            // digits, no hyphens) gives each run its own file name.
            string db = args.Length > 0 ? Path.GetFullPath(args[0])
                : Path.Combine(Path.GetTempPath(), "galvidex-example-" + Guid.NewGuid().ToString("N") + ".db");
            // This must be set before InitializeSynchronous, which creates the data provider from
            // the configured connection string.
            AppDomain.CurrentDomain.SetData("DataDirectory", db);
            WTApplication.InitializeSynchronous("EXAMPLE", "EXAMPLE", true);
            WTDataProvider wtdp = WTApplication.WTDP;
            // The schema is loaded only into the new temp database. A file that is given must
            // already hold the tables.
            if (args.Length == 0)
                wtdp.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));

            // Sites with one stock account each; 90 is the supplier, 91 the shop floor.
            wtdp.ExecuteNonQuery("INSERT INTO Sites VALUES (1,'Main'),(2,'North'),(3,'South');");
            wtdp.ExecuteNonQuery("INSERT INTO Accounts VALUES (11,1),(21,2),(31,3),(90,NULL),(91,NULL);");
            wtdp.ExecuteNonQuery("INSERT INTO Commissions VALUES (1);");

            new Part(wtdp, 0) { MID = "CNMG120408", Descript = "Turning insert" }.DBInsert();
            // The part is read back by its MID to get the ID the database assigned. Rows[0] takes
            // the first match, so a repeated MID in a given database picks the first row.
            var part = new Part(wtdp, Convert.ToInt32(wtdp.OpenDataTable("SELECT ID FROM Parts WHERE MID=@MID;",
                new[] { "@MID" }, new object[] { "CNMG120408" }).Rows[0][0]));
            part.FillData(false);
            Console.WriteLine(part);

            // Main: 20 in, 5 used, 3 reserved, 4 sent to North, 8 on order. North: 6 in, 2 announced.
            wtdp.ExecuteNonQuery(wtdp.GetCommand(
                "INSERT INTO Actions (ActionTypeNr, State, PartID, AccountNrFrom, AccountNrTo, Value, Debit, CommissionNr) VALUES "
                + "(4,0,@PartID,90,11,20,0,NULL),(6,0,@PartID,11,91,5,0,NULL),(1,0,@PartID,11,91,3,0,NULL),"
                + "(9,0,@PartID,11,21,4,0,NULL),(4,0,@PartID,90,21,6,0,NULL),(2,0,@PartID,90,21,2,0,NULL),"
                + "(@Purchase,@Active,@PartID,11,90,0,8,1);",
                new[] { "@PartID", "@Purchase", "@Active" },
                new object[] { part.ID, WTActionTypes.Purchase, WTActionStates.Active }, false));

            // Each triple is site number, stock and available, stored as they are.
            foreach (var figures in new[] { new[] { 1, 11, 8 }, new[] { 2, 9, 12 } })
            {
                SitePart sp = part.GetSitePart(figures[0], true);
                sp.Stock = (short)figures[1];
                sp.Available = (short)figures[2];
                part.SiteParts.DBAdd(sp);
            }
            PrintOverview(part);

            List<SitePart> fromHistory;
            // The out list gets the per-site figures that the bookings give.
            if (part.AreStockValuesCorrupted(out fromHistory))
            {
                Console.WriteLine("Stock check: the SiteParts differ from the bookings, which give");
                foreach (SitePart sp in fromHistory)
                    Console.WriteLine("  site {0}: stock {1}, available {2}", sp.SiteNr, sp.Stock, sp.Available);
                part.FixStockValues(fromHistory);
                PrintOverview(part);
            }
            // This second check runs after any FixStockValues, on the same part.
            Console.WriteLine("Stock check: {0}", part.AreStockValuesCorrupted(out fromHistory) ? "wrong" : "right");
        }

        /// <summary>
        /// Site names are left-aligned in 10 characters; the numbers are right-aligned in widths 6,
        /// 10 and 8, matching the header.
        /// </summary>
        static void PrintOverview(Part part)
        {
            Console.WriteLine("{0,-10}{1,6}{2,10}{3,8}", "Site", "Stock", "Available", "Ordered");
            foreach (BookingInfo bi in part.GetSitePartsDataSource())
                Console.WriteLine("{0,-10}{1,6}{2,10}{3,8}", bi.SiteName, bi.Stock, bi.Available, bi.Ordered);
        }
    }
}
