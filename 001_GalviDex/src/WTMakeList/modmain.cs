/*
 * Reads a TLS tool-list text file and writes its tool rows into the ToolList table, keeping the
 * list header values in static fields for the main form. Main loads the resource messages, checks
 * the license and the user's rights, reads the ToolLists column sizes and creates the form.
 * GetCfgSettings fills static settings from WT-MakeList.cfg. import then reads the TLS file line
 * by line: header values first, then a [DATA] block through ReadData, then the tool rows after the
 * TOOLS line. Because all state lives in static fields, import needs Main to have set
 * ToolListsColumnSizes and the form, and configured expressions only apply when GetCfgSettings has
 * run before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GalviDex.Base;
using GalviDex.ZendaVia;
using GalviDex.ZendaVia.WTEntities;
using Microsoft.VisualBasic;

namespace WTMakeList
{
    /// <summary>
    /// Derives from WTApplication, whose static members WTDP (database access) and WTLang (numbered
    /// messages) are used throughout without qualification.
    /// </summary>
    public class modmain : WTApplication
    {
        #region Public constants
        /// <summary>
        /// Passed as both identifier arguments to InitializeSynchronous during startup.
        /// </summary>
        public const string WTML_APP_ID = "WTML";
        #endregion

        #region Public variables

        // command line arguments
        public static string ImpPfad; // Pfad, in dem die TLS liegen
        public static string ImpFile; // importiertes File

        // from TLS; saved to DB
        public static string L_ID; // ToolLists.Ident, also the name of the imported tool set
        /// <summary>
        /// Set for each tool row in import from the first semicolon column, with Prefix stripped,
        /// before it is parsed as a Tools.Nr.
        /// </summary>
        public static string T_ID; // tool
        public static string Prefix; // removed from the start of the tool id
        /// <summary>
        /// Holds only digits: import keeps the MACHINENR value only when int.TryParse accepts it
        /// and stores an empty string otherwise. TNrORidentNr uses it to pick the machine.
        /// </summary>
        public static string MachineNR; // machine data
        public static string MachineName;
        public static string DATOSMaterialCode;
        public static string ToolListsDescript;
        public static string ToolListsWho;
        public static string ToolListsNCP;
        public static string ToolListsOrder;
        public static string MaterialNorm;
        public static string MaterialNormValue;
        /// <summary>
        /// Both material numbers are reset to null at the start of every import.
        /// </summary>
        public static int? MaterialClassNr;
        public static int? MaterialNr;

        // From TLS
        public static Dictionary<string, string> VariableData; // without index

        // settings from WT-MakeList.cfg
        public static QuietModes QuietMode; // if True, then data from TLS files is imported without asking the user
        /// <summary>
        /// import checks File.Exists again before starting it, so a path that vanished after config
        /// loading is silently skipped.
        /// </summary>
        public static string ExecCmd; // if not empty, this external program is executen with argument of WTML.ExportToolListNr

        // used for MessageBoxes
        public static string MsgTitle;

        // Version of TLS files that can be imported
        public static Version SuppTLSVersion;

        // Messages from Language
        public static List<string> Messages;

        /// <summary>
        /// Created in Main; import calls PopulateControls, ShowDialog and btnOK_Click on it, so
        /// import must not run before Main has built it.
        /// </summary>
        private static MainForm MainForm = null;
        /// <summary>
        /// Set by WTUserExists; the rights checks read it without a null test, so they rely on
        /// WTUserExists having returned true first.
        /// </summary>
        public static AppUser CurrentWTUser;

        /// <summary>
        /// Built in Main from the application root; ResourceFileExists checks it and GetLanguage
        /// opens it, so it must be set before either runs.
        /// </summary>
        public static string ResFilePath;

        // Max field sizes of important fields
        public static Dictionary<string, int> ToolListsColumnSizes;

        /// <summary>
        /// Raw expressions from WT-MakeList.cfg, such as [PROGNAME] or SUB(...), evaluated by
        /// SetToolListFromData against the [DATA] values. An empty string means the value read from
        /// the TLS header is kept.
        /// </summary>
        private static string CFG_TLIdent = "";
        private static string CFG_TLDescr = "";
        private static string CFG_TLNCP = "";
        private static string CFG_TLOrder = "";
        private static string CFG_MatNorm = "";
        private static string CFG_MatNormValue = "";
        /// <summary>
        /// When true, ReadData cuts a trailing _digits suffix off the PROGNAME data value.
        /// bool.TryParse leaves it false for any text other than true or false.
        /// </summary>
        private static bool CFG_RemoveProgNumber = false;

        #endregion

        #region Startup code
        /// <summary>
        ///     The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Any exception from startup, including database or form errors, ends in the handler
            // below with exit code 2.
            try
            {
                // Only TLS files with the same major version and a minor version no higher than 2
                // are accepted by import; the build number is not compared.
                SuppTLSVersion = new Version(2, 2, 1);

                Application.EnableVisualStyles();

                // load messages from resource file
                Messages = new List<string>();
                VariableData = new Dictionary<string, string>();

                MsgTitle = "WT-MakeList " + new Version(Application.ProductVersion).ToString(3);

                ResFilePath = Path.Combine(
                                          WTIO.ApplicationRootDirectory,
                                          "WT-MakeList.res");

                // The resource file must exist before GetLanguage opens it; every later message
                // text is looked up in it.
                if (!ResourceFileExists()) { Environment.Exit(2); return; }

                // Messages are loaded before the license and user checks because their error texts
                // come from GetResMessage.
                GetLanguage();

                // The database provider WTDP is used by the user and rights checks and by
                // GetToolListsDBInfo, so this initialization has to come before them.
                InitializeSynchronous(WTML_APP_ID, WTML_APP_ID, true);

                if (!IsLicenseValid())
                {
                    MsgBox(GetMessageSafe(4, GetResMessage("lic_error")));
                    Environment.Exit(2);
                    return;
                }

                // The two checks are short-circuited: rights are only read when the user was
                // found, so CurrentWTUser is not null inside WTUserHasBasicRights.
                if (!WTUserExists() || !WTUserHasBasicRights()) { Environment.Exit(2); return; }

                // import truncates header values to these sizes, so they must be loaded before the
                // form can trigger an import.
                ToolListsColumnSizes = GetToolListsDBInfo();

                // The form receives the language object; Form1Init is the last startup step, and
                // ExitCode is set to 0 only when it returns without throwing.
                MainForm = new MainForm(GalviDex.Base.WTApplication.WTLang);
                MainForm.Form1Init();
                Environment.ExitCode = 0;
            }
            catch (Exception ex)
            {
                // Reports the exception through the shared handler instead of letting the process
                // crash, and marks the run failed with exit code 2.
                WTAppExceptionHandler eh = new WTAppExceptionHandler("An error has occured:");
                eh.ProcessException(ex);
                Environment.ExitCode = 2;
            }
        }
        #endregion

        #region DB Info
        /// <summary>
        /// Reads the declared size of five ToolLists columns through FieldProperties and maps
        /// column name to size. import looks sizes up by these exact keys (Ident, Descript, NCP,
        /// Who, Order), so a key renamed here would make that lookup throw.
        /// </summary>
        private static Dictionary<string, int> GetToolListsDBInfo()
        {
            Dictionary<string, int> Result = new Dictionary<string, int>();
            List<string> Columns = new List<string>();
            Columns.Add("Ident");
            Columns.Add("Descript");
            Columns.Add("NCP");
            Columns.Add("Who");
            Columns.Add("Order");

            foreach (string column in Columns)
            {
                // Dictionary.Add throws on a duplicate key, so each column name may appear only
                // once in the list above.
                Result.Add(column, (new FieldProperties(WTApplication.WTDP, "ToolLists", column)).ColumnSize);
            }

            return Result;
        }
        #endregion

        #region User checking

        /// <summary>
        /// Looks up the application user whose name comes from TempSettings and shows a formatted
        /// message when none exists. On success the user is also handed to
        /// ZendaViaApplication.appUser for the library code.
        /// </summary>
        private static bool WTUserExists()
        {
            CurrentWTUser = AppUser.GetUserByName(WTDP, TempSettings.GetInstance().UserName);
            if (CurrentWTUser == null)
                MsgBox(string.Format(GetMessageSafe(20, GetResMessage("wtusernotfound")),
                        TempSettings.GetInstance().UserName));
            else
                ZendaViaApplication.appUser = CurrentWTUser;

            return CurrentWTUser != null;
        }

        /// <summary>
        /// Fails with a message when the user holds neither the Lists_W nor the Lists_ND right;
        /// holding either one is enough to start.
        /// </summary>
        private static bool WTUserHasBasicRights()
        {
            if (WTUserHasNoToolListWNDRights())
            {
                MsgBox(string.Format(GetMessageSafe(21, GetResMessage("wtuserhasnorights")),
                        CurrentWTUser.Name));
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only when both rights are missing, by De Morgan on the OR inside.
        /// </summary>
        private static bool WTUserHasNoToolListWNDRights()
        {
            return !(CurrentWTUser.GetRight("Lists_W") || CurrentWTUser.GetRight("Lists_ND"));
        }

        /// <summary>
        /// An existing list passes without further checks; a list that does not exist yet, or an
        /// empty name, falls through to WTUserCanCreateToolList, which shows a message when
        /// creation is not allowed.
        /// </summary>
        private static bool WTUserHasToolListRights(string Listname)
        {
            int ToolListNr;
            return GetToolListsNrByIdent(Listname, out ToolListNr) || WTUserCanCreateToolList();
        }

        /// <summary>
        /// Looks up ToolLists.Nr for an Ident. Returns false with nr = 0 for a null or empty name
        /// or when no row matches, and true with the number otherwise.
        /// </summary>
        public static bool GetToolListsNrByIdent(string Listname, out int nr)
        {
            nr = 0;
            if (string.IsNullOrEmpty(Listname))
                return false;

            // The Ident is passed as a parameter, so quotes or other characters in a list name
            // cannot change the query text.
            string query = "SELECT Nr FROM ToolLists WHERE (ToolLists.Ident=@ToolListsIdent);";
            QueryParametersDefinition parms = new QueryParametersDefinition("@ToolListsIdent",
                                 DbType.String, 0, "ToolListsIdent", Listname);

            using (WTDataSet Tdsl = WTApplication.WTDP.OpenDataset(query, new QueryParametersDefinition[] { parms }, null, null))
            {
                // The dataset is disposed by the using block on both the empty and the found path.
                if (Tdsl.IsEmpty())
                    return false;

                nr = Tdsl.GetFieldValueAsInt("Nr");
                return true;
            }
        }

        /// <summary>
        /// Creating a list is refused when the user holds Lists_W but not Lists_ND; the refusal
        /// message names the user.
        /// </summary>
        internal static bool WTUserCanCreateToolList()
        {
            if (WTUserHasOnlyToolListWRights())
            {
                MsgBox(string.Format(GetMessageSafe(22, GetResMessage("wtuserhasnocreateright")),
                        CurrentWTUser.Name));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exactly one right combination counts as write-only: Lists_W present and Lists_ND absent.
        /// </summary>
        private static bool WTUserHasOnlyToolListWRights()
        {
            return (CurrentWTUser.GetRight("Lists_W") && !CurrentWTUser.GetRight("Lists_ND"));
        }

        #endregion

        #region License checking

        /// <summary>
        /// A Professional registry license is sufficient by itself. Otherwise a WT-MakeList.hwk
        /// file in the application root must exist, and its trimmed text must pass
        /// ModuleLicense.CheckSerial.
        /// </summary>
        private static bool IsLicenseValid()
        {
            if (WTRegistryProtection.GetInstance().GetLicense() == WTKeyLicense.Professional)
                return true;

            // The File.Exists test in the && expression short-circuits, so ReadAllText only runs
            // for an existing file.
            string path = Path.Combine(WTIO.ApplicationRootDirectory, "WT-MakeList.hwk");

            return File.Exists(path)
                        &&
                    ModuleLicense.CheckSerial(File.ReadAllText(path).Trim());
        }

        #endregion

        #region File loading / interpretation

        /// <summary>
        /// Uses a fixed English message because the resource texts cannot be loaded without this
        /// file.
        /// </summary>
        private static bool ResourceFileExists()
        {
            if (File.Exists(ResFilePath))
                return true;

            MsgBox("File '" + ResFilePath + "' is missing. Stopping WTMakeList.");
            return false;
        }

        /// <summary>
        /// All user messages go through here with the same title and icon and a single OK button.
        /// </summary>
        public static void MsgBox(string st)
        {
            MessageBox.Show(st, MsgTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Hands the numbered message id and the resource text to WTLang.GetMsgSafe; every caller
        /// passes text from GetResMessage as the second argument.
        /// </summary>
        public static string GetMessageSafe(int msgId, string resMsg)
        {
            return WTLang.GetMsgSafe(msgId, resMsg);
        }

        /// <summary>
        /// Replaces each comma with a point by walking the string one character at a time with
        /// 1-based Mid, so "1,5" becomes "1.5" and "1,2,3" becomes "1.2.3".
        /// </summary>
        public static string comma2point(string s)
        {
            short i = 0;
            string c = "";
            var loopTo = (short)Strings.Len(s);
            // Strings.Len returns 0 for null, so a null input skips the loop and returns an empty
            // string.
            for (i = 1; i <= loopTo; i++)
            {
                string d = Strings.Mid(s, i, 1);
                if (d == ",")
                    d = ".";
                c = c + d;
            }

            return c;
        }

        /// <summary>
        /// Returns 
        ///  - the first free pos value of the toollist with the specified id or 
        ///  - 1 if no free value is available.
        /// </summary>
        /// <param name="ToolListNr"></param>
        /// <returns></returns>
        private static int GetStartToolpos(int ToolListNr)
        {
            int startPos;
            // MAX(Pos) gives NULL for a list without rows, which is handled by the else branch
            // below.
            using (WTDataSet ds = WTApplication.WTDP.OpenDataset("SELECT MAX(Pos) AS MaxPos FROM ToolList WHERE (ToolListNr=" + ToolListNr + ");", null, null))
            {
                if (ds.GetFieldValue("MaxPos") != null)
                {
                    startPos = ds.GetFieldValueAsInt("MaxPos") + 1;
                    // A maximum of -1 would give 0; positions start at 1, so 0 is raised to 1.
                    // Example: existing positions 1..7 give 8 as the next position.
                    if (startPos == 0)
                        startPos = 1;
                }
                else
                    startPos = 1;
            }

            return startPos;
        }

        /// <summary>
        /// Cuts text to the column size: ("ABCDEFG", 5) returns "ABCDE". Null, empty and short
        /// strings are returned unchanged.
        /// </summary>
        public static string CheckLength(string data, int maxLength)
        {
            if (string.IsNullOrEmpty(data) || data.Length <= maxLength)
                return data;

            return data.Substring(0, maxLength);
        }

        /// <summary>
        /// Parses the TLS file in one pass. Header lines of the form Key="value" fill the static
        /// list fields; [DATA] hands reading over to ReadData; a TOOLS line settles the header,
        /// asks for or skips confirmation, and then consumes every remaining line as a tool row.
        /// Afterwards the external command, if configured, is started and the TLS file is deleted.
        /// </summary>
        public static void import(string ImpFile)
        {
            int FN = 0;
            string TLSFileVersion = null;
            string line = null;
            string ToolN = null;
            string ToolLength = null;
            string ToolRadius = null;
            string ToolStation = null;
            string ToolSpindleOrientation = null;
            string ToolRemark = null;
            var wrongToolIDs = new List<string>();
            int ToolListNr = 0;

            // Header fields are cleared first so values from an earlier import cannot leak into
            // this one when the new file lacks those keys.
            TLSFileVersion = "";
            ToolListsDescript = "";
            DATOSMaterialCode = "";
            MachineName = "";
            MachineNR = "";
            ToolListsWho = "";
            ToolListsNCP = "";
            ToolListsOrder = "";
            MaterialNorm = "";
            MaterialNormValue = "";
            MaterialClassNr = null;
            MaterialNr = null;

            // FreeFile gives an unused VB file number; the same number is used for every read in
            // this method and by ReadData.
            FN = FileSystem.FreeFile();
            int start_pos = 0;

            // When the file is missing or the name is empty, nothing is read, but the command hook
            // below still starts with list number 0 and the delete is still attempted.
            if (Strings.Len(FileSystem.Dir(ImpFile, FileAttribute.Normal)) > 0 & !string.IsNullOrEmpty(ImpFile))
            {
                FileSystem.FileOpen(FN, ImpFile, OpenMode.Input, OpenAccess.Read, OpenShare.Shared, -1);

                // first find TLSFileVersion
                while (!FileSystem.EOF(FN))
                {
                    line = FileSystem.LineInput(FN);
                    // Lines starting with * or # are comments at both the outer and the inner read
                    // level.
                    if (Strings.Left(line, 1) == "*" | Strings.Left(line, 1) == "#")
                    {
                        // comment line
                    }
                    else
                    {
                        // The version test below runs on the first non-comment line, so that line
                        // has to carry FileVersion. The inner loop then reads to the end of the
                        // file, and the outer loop ends after this one pass.
                        if (Strings.InStr(line, "FileVersion", CompareMethod.Text) > 0)
                        {
                            TLSFileVersion = GetTAG(line, 2);
                        }

                        // The version is taken from the quoted value, e.g. FileVersion="2.1.0".
                        var TLSVersion = new Version(TLSFileVersion);
                        // Major must match exactly and minor may not be higher: 2.0 and 2.2.9
                        // pass, 2.3 and 3.0 are rejected.
                        if (TLSVersion.Minor <= SuppTLSVersion.Minor & TLSVersion.Major == SuppTLSVersion.Major)
                        {
                            // Reads the header lines after the version line; every recognized key
                            // overwrites the value from an earlier line with the same key.
                            while (!FileSystem.EOF(FN))
                            {
                                line = FileSystem.LineInput(FN);
                                if (Strings.Left(line, 1) == "*" | Strings.Left(line, 1) == "#")
                                {
                                    // comment line
                                }
                                else
                                {
                                    // The key is the text left of the first = (or : when there is
                                    // none), upper-cased but not trimmed, so "ToolListsNCP ="
                                    // gives a key ending in a space that matches no case.
                                    string key = Strings.UCase(GetTAG(line, 1));

                                    // A null key is mapped to "" so it falls into the default
                                    // branch.
                                    switch (key ?? "")
                                    {
                                        case "[DATA]":
                                            {
                                                // ReadData continues reading from the same file
                                                // number until [DataEnd], so header reading resumes
                                                // on the line after that block.
                                                VariableData = ReadData(FN);
                                                break;
                                            }

                                        case "TOOLLISTSIDENT":
                                            {
                                                // Text columns bound for ToolLists are cut to the
                                                // database size read at startup; the material and
                                                // machine values are not cut.
                                                L_ID = CheckLength(GetTAG(line, 2), ToolListsColumnSizes["Ident"]);
                                                break;
                                            }

                                        case "TOOLLISTSDESCRIPT":
                                            {
                                                ToolListsDescript = CheckLength(GetTAG(line, 2), ToolListsColumnSizes["Descript"]);
                                                break;
                                            }

                                        case "DATOSMATERIALCODE":
                                            {
                                                DATOSMaterialCode = GetTAG(line, 2);
                                                break;
                                            }

                                        case "MACHINENAME":
                                            {
                                                MachineName = GetTAG(line, 2);
                                                break;
                                            }

                                        case "MACHINENR":
                                            {
                                                // A non-numeric machine number is stored as empty,
                                                // which makes TNrORidentNr fall back to its
                                                // no-machine rule.
                                                MachineNR = int.TryParse(GetTAG(line, 2), out int result) ? result.ToString() : string.Empty;
                                                break;
                                            }

                                        case "TOOLLISTSWHO":
                                            {
                                                ToolListsWho = CheckLength(GetTAG(line, 2), ToolListsColumnSizes["Who"]);
                                                break;
                                            }

                                        case "TOOLLISTSNCP":
                                            {
                                                ToolListsNCP = CheckLength(GetTAG(line, 2), ToolListsColumnSizes["NCP"]);
                                                break;
                                            }

                                        case "TOOLLISTSORDER":
                                            {
                                                ToolListsOrder = CheckLength(GetTAG(line, 2), ToolListsColumnSizes["Order"]);
                                                break;
                                            }

                                        case "MATERIALNORM":
                                            {
                                                MaterialNorm = GetTAG(line, 2);
                                                break;
                                            }

                                        case "MATERIALNORMVALUE":
                                            {
                                                MaterialNormValue = GetTAG(line, 2);
                                                break;
                                            }

                                        case "QUIETMODE":
                                            {
                                                // An unknown mode string yields QuietModes.False,
                                                // which forces the dialog below.
                                                QuietMode = StringToQuietMode(GetTAG(line, 2));
                                                break;
                                            }

                                        case "TOOLS":
                                            {
                                                // Configured expressions replace header values here,
                                                // so a ToolListsIdent from the config wins over a
                                                // TOOLLISTSIDENT line. This has to happen before the
                                                // rights check, which uses the final L_ID.
                                                SetToolListFromData(VariableData);
                                                // Ends the process with exit code 2 when the list is
                                                // neither existing nor creatable by this user.
                                                if (!WTUserHasToolListRights(L_ID))
                                                    Environment.Exit(2);

                                                // The form is filled only after all header and
                                                // configured values are final.
                                                MainForm.PopulateControls();

                                                // Confirmation rules: with QuietMode False the
                                                // dialog always opens; in any other mode it opens
                                                // only when no list ident is known; otherwise the OK
                                                // handler runs without showing the form. A cancel in
                                                // any branch ends the process with the current exit
                                                // code rather than 2.
                                                if (QuietMode == QuietModes.False)
                                                {
                                                    if (MainForm.ShowDialog() == DialogResult.Cancel)
                                                        Environment.Exit(Environment.ExitCode);
                                                }
                                                else if (string.IsNullOrEmpty(L_ID))
                                                {
                                                    // Without an ident the list cannot be found or
                                                    // created unattended, so the user is asked even in
                                                    // quiet mode.
                                                    if (MainForm.ShowDialog() == DialogResult.Cancel)
                                                        Environment.Exit(Environment.ExitCode);
                                                }
                                                else
                                                {
                                                    // A refused list leaves the form cancelled,
                                                    // as in the dialog branches above.
                                                    MainForm.btnOK_Click(MainForm.btnOK, new EventArgs());
                                                    // The OK handler is called directly, so its outcome
                                                    // is read from the form's DialogResult instead of a
                                                    // dialog return value.
                                                    if (MainForm.DialogResult == DialogResult.Cancel)
                                                        Environment.Exit(Environment.ExitCode);
                                                }

                                                // The list number is looked up again after the form
                                                // step; when no list matches, ToolListNr stays 0.
                                                GetToolListsNrByIdent(L_ID, out ToolListNr);
                                                // Tol is reused across rows: a matching existing row
                                                // is loaded into it, and a new object is created for
                                                // each row that needs inserting.
                                                var Tol = new ToolListToolExt(WTApplication.WTDP);
                                                // Computed once; start_pos is then raised for each
                                                // inserted row only, so new tools are appended in
                                                // file order after the existing highest position.
                                                start_pos = GetStartToolpos(ToolListNr);
                                                // Every remaining line is a tool row; the loop reads
                                                // to end of file, which also ends the header loop
                                                // and the version loop around it.
                                                while (!FileSystem.EOF(FN))
                                                {
                                                    line = FileSystem.LineInput(FN);
                                                    ToolN = "";
                                                    ToolLength = "";
                                                    ToolRadius = "";
                                                    ToolRemark = "";
                                                    ToolSpindleOrientation = "";

                                                    // Column 1 holds the tool id. With Prefix "T",
                                                    // "T123" becomes "123". A null Prefix strips
                                                    // nothing, because the empty Left result never
                                                    // equals null.
                                                    T_ID = Strings.Trim(GetTool(line, 1));
                                                    if (Strings.Left(T_ID, Strings.Len(Prefix)) == Prefix)
                                                    {
                                                        T_ID = Strings.Mid(T_ID, Strings.Len(Prefix) + 1);
                                                    }
                                                    // put the T number and the offset values to ToolN, ToolLength, ToolRadius
                                                    ToolN = GetTool(line, 3);
                                                    // Columns 3 to 10 hold T number, length offset,
                                                    // radius offset, revolver, operating time, station,
                                                    // spindle orientation and remark. GetTool returns ""
                                                    // for any column the row does not reach.
                                                    ToolLength = GetTool(line, 4);
                                                    ToolRadius = GetTool(line, 5);
                                                    string Revolver = GetTool(line, 6);
                                                    // An empty revolver column counts as revolver 0,
                                                    // which keeps the Convert.ToInt32 call below from
                                                    // getting an empty string.
                                                    if (Revolver.Length == 0)
                                                        Revolver = "0";
                                                    string strOperatingTime = GetTool(line, 7);
                                                    ToolStation = GetTool(line, 8);
                                                    ToolSpindleOrientation = GetTool(line, 9);
                                                    ToolRemark = GetTool(line, 10);

                                                    // Blank lines and rows without a tool id are skipped
                                                    // without being reported.
                                                    if (!(!string.IsNullOrEmpty(Strings.Trim(line)) && !string.IsNullOrEmpty(T_ID)))
                                                        continue;

                                                    // The || short-circuits: the Tools lookup runs only
                                                    // for numeric ids. Ids that are not numeric or not
                                                    // found in Tools are collected instead of imported.
                                                    if (!int.TryParse(T_ID, out var iToolNr) ||
                                                                        WTApplication.WTDP.OpenDataset("SELECT Tools.Nr FROM Tools where Tools.Nr = " + iToolNr + ";", null, null).IsEmpty())
                                                    {
                                                        // Each collected id is indented and ends with a
                                                        // carriage return so the later message lists one id
                                                        // per line.
                                                        wrongToolIDs.Add("       " + T_ID + Constants.vbCr);
                                                    }
                                                    else
                                                    {
                                                        // check if tool already exists
                                                        int T = Convert.ToInt32(TNrORidentNr(MachineNR, ToolN, iToolNr.ToString()));
                                                        using WTDataSet ds = WTApplication.WTDP.OpenDataset("SELECT ToolList.Nr FROM ToolList where ToolList.TooLListNr = " + ToolListNr + " and ToolList.ToolNr = " + iToolNr + " and ToolList.T = " + T + " and ToolList.Revolver = @Revolver;",
                                                                        new QueryParametersDefinition[] { new QueryParametersDefinition("@Revolver", DbType.Int32, 0, "Revolver", Convert.ToInt32(Revolver)) }, null, null);

                                                        // An existing entry matches on list, tool, T and
                                                        // revolver together. It is updated in place and
                                                        // keeps its Pos; only new entries receive the next
                                                        // position.
                                                        if (!ds.IsEmpty())
                                                        {
                                                            Tol.Nr = ds.GetFieldValueAsInt("Nr");
                                                            Tol.FillData(false);
                                                        }
                                                        else
                                                        {
                                                            // A new entry gets tool, T, revolver, position and
                                                            // list number; the optional fields below are then
                                                            // set on either kind.
                                                            Tol = new ToolListToolExt(WTApplication.WTDP);
                                                            Tol.ToolNr = iToolNr;
                                                            Tol.T = T;
                                                            if (Strings.Len(Revolver) > 0)
                                                            {
                                                                Tol.Revolver = Convert.ToInt32(Revolver);
                                                            }
                                                            // Example: existing maximum 7 gives the first new
                                                            // row position 8 and the next new row 9.
                                                            Tol.Pos = start_pos;
                                                            start_pos += 1;
                                                            Tol.ToolListNr = ToolListNr;
                                                        }

                                                        // Each optional column is applied only when it
                                                        // parses, so an empty or malformed value keeps what
                                                        // an existing row already had. float.TryParse uses
                                                        // the current culture for the decimal separator.
                                                        if (int.TryParse(ToolLength, out int intValue))
                                                            Tol.D = intValue;
                                                        if (int.TryParse(ToolRadius, out intValue))
                                                            Tol.H = intValue;
                                                        if (float.TryParse(strOperatingTime, out float floatValue))
                                                            Tol.OperatingTime = floatValue;
                                                        if (int.TryParse(ToolStation, out intValue))
                                                            Tol.Station = intValue;
                                                        if (int.TryParse(ToolSpindleOrientation, out intValue))
                                                            Tol.Orientation = intValue;
                                                        if (!string.IsNullOrEmpty(ToolRemark))
                                                            Tol.Rem = ToolRemark;

                                                        // Inserts or updates depending on whether Tol.Nr was
                                                        // filled from an existing row.
                                                        Tol.DBUpdateOrInsert();
                                                    }
                                                }

                                                // One rejected id uses the singular message pair (9
                                                // and 10); two or more use the plural pair (17 and
                                                // 18).
                                                if (wrongToolIDs.Count > 0)
                                                {
                                                    if (wrongToolIDs.Count == 1)
                                                        MsgBox(GetMessageSafe(9, GetResMessage("toolassembly")) + Constants.vbCr + string.Join("", wrongToolIDs.ToArray()) + GetMessageSafe(10, GetResMessage("ta_inexistent")));
                                                    else
                                                        MsgBox(GetMessageSafe(17, GetResMessage("tools")) + Constants.vbCr + string.Join("", wrongToolIDs.ToArray()) + GetMessageSafe(18, GetResMessage("t's_notimported")));
                                                }
                                                // Ends the switch; by now the tool loop has reached
                                                // end of file, so the enclosing loops stop as well.
                                                break;
                                            }

                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An unsupported version closes the file and ends the process with
                            // exit code 2 before any row is written.
                            MsgBox(GetMessageSafe(7, GetResMessage("fileversion")) + TLSFileVersion + GetMessageSafe(8, GetResMessage("tls_notsupported")));
                            FileSystem.FileClose(FN);
                            Environment.Exit(2);
                        }
                    }
                }
            } // end if file exists

            // Closes the TLS file before it is handed to the external command and deleted.
            FileSystem.FileClose(FN);

            // Exportieren Hook starten
            if (!string.IsNullOrEmpty(ExecCmd) && File.Exists(ExecCmd))
            {
                // The command receives the tool list number as its only argument and is started
                // without a window; this method does not wait for it to finish.
                var psi = new ProcessStartInfo(ExecCmd, ToolListNr.ToString());
                psi.CreateNoWindow = true;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                Process.Start(psi);
            }

            // löschen
            try
            {
                // The TLS file is deleted after every completed import so it is not imported a
                // second time.
                File.Delete(ImpFile);
            }
            catch (Exception ex)
            {
                // A file that cannot be deleted ends the process with exit code 2 after the
                // message, even though its rows were already written.
                MsgBox(ImpFile + Constants.vbCrLf + GetMessageSafe(19, GetResMessage("tlsnotdeleted")));
                Environment.Exit(2);
            }
        }


        /// <summary>
        /// Tries to retrieve the value for tag 'buf'.
        /// </summary>
        /// <param name="buf">tag name, i.e. SpindleRPM</param>
        /// <param name="mode">if mode = 2, surrounding quotes will be removed</param>
        /// <returns></returns>
        private static string GetTAG(string buf, short mode)
        {
            // Both separators are searched with 1-based InStr, so i is the position of the
            // separator and 0 means there is none.
            int i = 0;
            int j = 0;
            string c = null;
            // A bracketed line such as "[DATA]" is returned whole in every mode, which lets import
            // match section headers as keys.
            if (buf.StartsWith("[") & buf.EndsWith("]")) // if buf is a tag itself no action needed 
                return buf;
            else if (Strings.InStr(1, buf, "=", CompareMethod.Text) > 0)
                i = Strings.InStr(1, buf, "=", CompareMethod.Text);
            else
                i = Strings.InStr(1, buf, ":", CompareMethod.Text);

            // = takes priority over :, so in "Path=C:\x" the split is at =, and mode 3 returns
            // "C:\x".
            if (i > 0)
            {
                // Modes: 3 returns everything after the separator, 2 returns the text between the
                // first pair of quotes after it, any other mode returns the text before it.
                // Example: for ToolListsWho="Smith" mode 1 gives ToolListsWho and mode 2 gives
                // Smith.
                if (mode == 3)
                {
                    return Strings.Mid(buf, i + 1);
                }
                else if (mode == 2)
                {
                    // In mode 2, p is the first quote and j the next quote found from position 2
                    // of the value part.
                    c = Strings.Mid(buf, i + 1);
                    int p = Strings.InStr(1, c, "\"", CompareMethod.Text);
                    j = Strings.InStr(2, c, "\"", CompareMethod.Text);
                    // j becomes the length between the quotes: for "abc" p=1 and j=5 give length 3
                    // starting at 2. A value without a closing quote gives a length below 1 and
                    // returns "".
                    j = (j - p) - 1;
                    p = p + 1;
                    if (j < 1)
                    {
                        return "";
                    }
                    else
                    {
                        return Strings.Mid(c, p, j);
                    }
                }
                else
                {
                    // Left of i - 1 drops the separator itself, so "QuietMode=x" gives
                    // "QuietMode".
                    return Strings.Left(buf, i - 1);
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the 1-based column number count of a semicolon-separated row. For "12;x;5;100"
        /// count 4 gives "100" and count 5 gives "", because the row has only three semicolons.
        /// </summary>
        private static string GetTool(string buf, short count)
        {
            int i = 0;
            short j = 0;
            int q = 1;
            // Counts the separators first; a row with fewer than count - 1 semicolons cannot
            // contain the requested column.
            for (q = 1; q <= buf.Length; q++)
            {
                if (Strings.Mid(buf, q, 1) == ";")
                    j++;
            }

            // Example: count 10 needs at least 9 semicolons in the row.
            if (j < count - 1)
                return "";
            int p = 0;

            // A trailing semicolon is appended so the last column also ends with a separator and
            // Mid can cut it like the others.
            buf = buf + ";";
            // After the loop, i is the start of the requested column and p the semicolon that ends
            // it; when p is 0 the loop is forced to stop.
            for (q = 1; q <= count; q++)
            {
                i = p + 1;
                p = Strings.InStr(p + 1, buf, ";", CompareMethod.Text);
                if (p == 0)
                    q = count;
            }

            // Mid from i with length p - i excludes the closing semicolon, so an empty column such
            // as in "1;;3" gives "".
            if (p > 0)
                return Strings.Mid(buf, i, p - i);
            else if (count == 1)
                return buf;
            else
                return "";
        }

        /// <summary>
        /// Loads WT-MakeList.cfg from the application data directory into the static settings. Each
        /// non-comment line is tested against every setting name as a case-insensitive substring,
        /// and a matching line's value is the trimmed text after the first = or :. A missing file
        /// leaves only the defaults set below.
        /// </summary>
        public static void GetCfgSettings()
        {
            int FN = 0;
            string cfMode = null;
            string WTMLCfgFilePath = Path.Combine(
                                           WTIO.ApplicationDataRootDirectory,
                                           "WT-MakeList.cfg");

            // Check if WT-MakeList.cfg exists
            QuietMode = QuietModes.False;
            // QuietMode and ExecCmd are reset on every call; Prefix and the CFG_ fields keep
            // earlier values when the file lacks their lines.
            ExecCmd = "";

            FN = FileSystem.FreeFile();
            // FileSystem.Dir returns an empty string for a path that does not exist, which skips
            // reading.
            if (Strings.Len(FileSystem.Dir(WTMLCfgFilePath, FileAttribute.Normal)) > 0 & !string.IsNullOrEmpty(WTMLCfgFilePath))
            {
                FileSystem.FileOpen(FN, WTMLCfgFilePath, OpenMode.Input, OpenAccess.Read, OpenShare.Shared, -1);

                while (!FileSystem.EOF(FN))
                {
                    string line = FileSystem.LineInput(FN).Trim();

                    // Lines are trimmed first, so indented comments and blank lines are skipped as
                    // well.
                    if (line.StartsWith("*") || line.StartsWith("#") || string.IsNullOrEmpty(line)) continue;

                    // Each GetSetting call only writes its variable when the name occurs in the
                    // line, so lines for other settings leave it unchanged.
                    GetSetting(line, "T-Prefix", ref Prefix);

                    if (GetSetting(line, "QuietMode", ref cfMode))
                        QuietMode = StringToQuietMode(cfMode);

                    if (GetSetting(line, "ExecCmd", ref ExecCmd))
                    {
                        // Quotes are removed so paths written with quotes can be checked by
                        // File.Exists and started.
                        ExecCmd = ExecCmd.Replace("\"", string.Empty).Trim();
                        if (!string.IsNullOrEmpty(ExecCmd) && !File.Exists(ExecCmd))
                        {
                            MsgBox(string.Format(GetMessageSafe(23, GetResMessage("execcmdfilenotfound")),
                                                        ExecCmd));
                        }
                    }

                    // These four expressions are stored unevaluated; SetToolListFromData resolves
                    // them when import reaches the TOOLS line.
                    GetSetting(line, "ToolListsIdent", ref CFG_TLIdent);
                    GetSetting(line, "ToolListsDescript", ref CFG_TLDescr);
                    GetSetting(line, "ToolListsNCP", ref CFG_TLNCP);
                    GetSetting(line, "ToolListsOrder", ref CFG_TLOrder);

                    // bool.TryParse ignores case, so TRUE and true both enable the setting; any
                    // other value sets the field to false.
                    if (line.IndexOf("RemoveProgNumber", StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        bool.TryParse(Strings.UCase((GetTAG(line, 3) ?? "").Trim()), out CFG_RemoveProgNumber);
                    }

                    // MaterialNorm is contained in MaterialNormValue, so without this guard a
                    // MaterialNormValue line would also overwrite CFG_MatNorm.
                    if (line.IndexOf("MaterialNormValue", StringComparison.InvariantCultureIgnoreCase) < 0)
                        GetSetting(line, "MaterialNorm", ref CFG_MatNorm);
                    GetSetting(line, "MaterialNormValue", ref CFG_MatNormValue);
                }
                FileSystem.FileClose(FN);
            }
        }


        /// <summary>
        /// Parses the mode name case-insensitively; null, empty or unknown text raises inside the
        /// try and leaves QuietModes.False.
        /// </summary>
        public static QuietModes StringToQuietMode(string qm)
        {
            var mode = QuietModes.False;

            try
            {
                // Enum.Parse also accepts numeric text such as "1" as the matching underlying
                // value.
                mode = (QuietModes)Enum.Parse(typeof(QuietModes), qm, true);
            }
            catch (Exception ex)
            {
            }

            return mode;
        }

        /// <summary>
        /// Matches the setting name anywhere in the line, ignoring case, and stores the trimmed
        /// text after the separator. Returns whether the name was found, even when the value is
        /// empty.
        /// </summary>
        public static bool GetSetting(string buffer, string find, ref string settingValue)
        {
            if (buffer.IndexOf(find, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                settingValue = (GetTAG(buffer, 3) ?? "").Trim();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads every line of the resource file into Messages in file order. Each literal \n in a
        /// line is turned into a real line break, so one resource line can hold a multi-line
        /// message.
        /// </summary>
        public static void GetLanguage()
        {
            int FN = FileSystem.FreeFile();

            FileSystem.FileOpen(FN, ResFilePath, OpenMode.Input, OpenAccess.Read, OpenShare.Shared, -1);

            while (!FileSystem.EOF(FN))
            {
                string line = FileSystem.LineInput(FN);
                // CompareMethod.Binary makes the replacement case-sensitive, so only a lower-case
                // \n counts.
                Messages.Add(Strings.Replace(line, @"\n", Environment.NewLine, 1, -1, CompareMethod.Binary));
            }
            FileSystem.FileClose(FN);
        }

        /// <summary>
        /// Finds the first resource line starting with the lower-cased key and a bar: for key
        /// "lic_error" a line "lic_error|License not valid" gives "License not valid". Keys in the
        /// file must therefore be lower case, while the key argument may use any case.
        /// </summary>
        public static string GetResMessage(string key)
        {
            foreach (string msg in Messages)
            {
                // Comparing key length plus one character includes the bar, so "tools" does not
                // match a line that starts with "toolsx|".
                if (Strings.Left(msg, Strings.Len(key) + 1) == Strings.LCase(key) + "|")
                    return Strings.Mid(msg, Strings.Len(key) + 2);
            }

            // A missing key shows an error box and returns the key itself, so callers still get
            // non-null text.
            MsgBox("Error retrieving string " + key + ".");
            return key;
        }

        /// <summary>
        /// Reads one field of the material with Materials.Nr equal to normValue. what chooses the
        /// field: NORMVALUE uses the column named by the MaterialField1 user setting, and
        /// DESCRIPTION, QUALITY and NR read fixed columns. A null number, an unknown what, no
        /// matching row or a DBNull field all return null.
        /// </summary>
        public static object GetMatValue(int? normValue, string what)
        {
            object result = null;

            // The norm column name comes from the user settings, so NORMVALUE reads whichever
            // column that setting names.
            string normColName = GalviDex.Base.AppUserSettings.GetInstance().MaterialField1;

            if (normValue != null)
            {
                using var tdsMats = WTApplication.WTDP.OpenDataset("SELECT materials.* FROM materials WHERE (Materials.Nr=" + normValue + ");", null, null);
                if (tdsMats.IsEmpty())
                    return null;

                // what is upper-cased first, so "Description" and "DESCRIPTION" select the same
                // field.
                switch (Strings.UCase(what))
                {
                    case "NORMVALUE":
                        {
                            result = tdsMats.GetFieldValue(normColName);
                            break;
                        }

                    case "DESCRIPTION":
                        {
                            result = tdsMats.GetFieldValue("Description");
                            break;
                        }

                    case "QUALITY":
                        {
                            result = tdsMats.GetFieldValue("Quality");
                            break;
                        }

                    case "NR":
                        {
                            result = tdsMats.GetFieldValue("Nr");
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }
            else
                return null;

            // DBNull is turned into null so callers test for one kind of missing value only.
            if (Information.IsDBNull(result))
                return null;
            return result;
        }

        /// <summary>
        /// Finds a material by the value of a norm column, e.g. norm DIN with value 1.2379, and
        /// returns the field chosen by what, or null when an argument is empty, the column name is
        /// rejected or no row matches.
        /// </summary>
        public static object GetMatValueFromNormValue(string norm, string normValue, string what)
        {
            object result = null;

            if (string.IsNullOrEmpty(norm) | string.IsNullOrEmpty(normValue))
                return null;

            // The column name is inserted into the SQL text, so only names made of letters, digits
            // and underscores are accepted.
            if (!Regex.IsMatch(norm, @"^\w+$"))
                return null;

            string sqlStr = "SELECT Materials.MatClassNr, Materials.Nr, Materials.Description, Materials.Quality FROM Materials WHERE ((Materials." + norm + " )=@NormValue);";
            // The norm value itself travels as a parameter, not as part of the SQL text.
            QueryParametersDefinition parms = new QueryParametersDefinition("@NormValue",
                                 DbType.String, 0, norm, normValue);
            using (var tdsMats = WTApplication.WTDP.OpenDataset(sqlStr, new QueryParametersDefinition[] { parms }, null, null))
            {
                if (tdsMats.IsEmpty())
                    return null;

                switch (Strings.UCase(what))
                {
                    case "DESCRIPTION":
                        {
                            result = tdsMats.GetFieldValue("Description");
                            break;
                        }

                    case "QUALITY":
                        {
                            result = tdsMats.GetFieldValue("Quality");
                            break;
                        }

                    case "NR":
                        {
                            result = tdsMats.GetFieldValue("Nr");
                            break;
                        }

                    case "MATCLASSNR":
                        {
                            result = tdsMats.GetFieldValue("MatClassNr");
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }

            if (Information.IsDBNull(result))
                return null;
            return result;
        }

        /// <summary>
        /// Finds a material through its class whose DMC equals dmc and returns the field chosen by
        /// what. NORM returns the configured norm column name itself without reading a field, and
        /// NORMVALUE returns that column's value.
        /// </summary>
        public static object GetMat(string dmc, string what)
        {
            object result = null;

            string normColName = GalviDex.Base.AppUserSettings.GetInstance().MaterialField1;

            if (string.IsNullOrEmpty(dmc))
                return null;

            // The norm column from the user settings is added to the select list so the NORMVALUE
            // case can read it from this query.
            string sqlStr = "SELECT Materials.MatClassNr, Materials.Nr, Materials.Description, Materials.Quality, Materials." + normColName + " " + "FROM MatClasses INNER JOIN Materials ON MatClasses.Nr = Materials.MatClassNr " + "WHERE (((MatClasses.DMC)=@DMC));";
            QueryParametersDefinition parms = new QueryParametersDefinition("@DMC",
                                 DbType.String, 0, "DMC", dmc);
            using (var tdsMats = WTApplication.WTDP.OpenDataset(sqlStr, new QueryParametersDefinition[] { parms }, null, null))
            {
                if (tdsMats.IsEmpty())
                    return null;

                switch (Strings.UCase(what))
                {
                    case "NORM":
                        {
                            // This case returns the setting value even though a row was required
                            // above, so an unknown DMC still yields null.
                            result = normColName;
                            break;
                        }

                    case "NORMVALUE":
                        {
                            result = tdsMats.GetFieldValue(normColName);
                            break;
                        }

                    case "DESCRIPTION":
                        {
                            result = tdsMats.GetFieldValue("Description");
                            break;
                        }

                    case "QUALITY":
                        {
                            result = tdsMats.GetFieldValue("Quality");
                            break;
                        }

                    case "NR":
                        {
                            result = tdsMats.GetFieldValue("Nr");
                            break;
                        }

                    case "MATCLASSNR":
                        {
                            result = tdsMats.GetFieldValue("MatClassNr");
                            break;
                        }

                    default:
                        break;
                }
            }

            if (Information.IsDBNull(result))
                return null;
            return result;
        }

        /// <summary>
        /// Chooses whether a ToolList row is keyed by the T number from the TLS row or by the
        /// tool's ident number. Without a usable machine number, T wins when present. With a known
        /// machine that has DisableToolLists = 0, T wins only when TRelation is 0 and T is present;
        /// otherwise the ident is used.
        /// </summary>
        public static string TNrORidentNr(string mnr, string toolTNr, string toolIdentNr)
        {
            int machineNr;
            // A missing or non-numeric machine number behaves the same as an unknown machine
            // below.
            if (string.IsNullOrEmpty(mnr) || !int.TryParse(mnr, out machineNr))
            {
                if (string.IsNullOrEmpty(toolTNr))
                    return toolIdentNr;
                return toolTNr;
            }

            // Machines with tool lists disabled are filtered out, so they take the no-machine
            // branch.
            using (WTDataSet ds = WTApplication.WTDP.OpenDataset(string.Concat("SELECT machines.TRelation FROM machines ",
                                 "WHERE (machines.DisableToolLists = 0) AND (machines.nr = " + machineNr + ");"), null, null))
            {
                if (!ds.IsEmpty())
                {
                    // Example: TRelation 0 and T "5" give "5"; TRelation 1 gives the ident even
                    // when T is present.
                    if (ds.GetFieldValueAsInt("TRelation") == 0 && !string.IsNullOrEmpty(toolTNr))
                        return toolTNr;
                    return toolIdentNr;
                }
                else
                {
                    if (string.IsNullOrEmpty(toolTNr))
                        return toolIdentNr;
                    return toolTNr;
                }
            }
        }


        /// <summary>
        /// Reads the data from the tls file starting from the current reading position until "[DataEnd] is read.
        /// </summary>
        /// <param name="FN"></param>
        /// <returns>A dictionary for all data available.</returns>

        private static Dictionary<string, string> ReadData(int FN)
        {
            // ReadData starts at the line after [DATA] and returns the values keyed by upper-cased
            // name. When PROGNAME ends in _digits, that suffix is folded out of all keys as
            // described below.
            string line = null;
            string key = null;
            string value = null;

            Dictionary<string, string> DataValues = new Dictionary<string, string>();
            Dictionary<string, string> result = new Dictionary<string, string>();

            string VarNameBase = "";

            // Read the data up to [DataEnd]
            line = FileSystem.LineInput(FN);

            // The block ends only at a line equal to [DataEnd] in any case, without trimming.
            // Reading past end of file raises an exception from LineInput, so the block must be
            // closed.
            while (Strings.UCase(line) != "[DATAEND]")
            {
                if (line.Contains("="))
                {
                    // Keys are trimmed and upper-cased so later lookups in ReplaceVar can
                    // upper-case the name from the expression.
                    key = line.Split('=')[0].Trim().ToUpperInvariant();
                    // Only the text between the first and second = is kept, so "A=b=c" stores "b";
                    // lines without = are ignored.
                    value = line.Split('=')[1].Trim();
                    try
                    {
                        DataValues.Add(key, value);
                    }
                    catch (ArgumentException ex)
                    {
                        // message: x occures twice in TLS data
                        MsgBox(string.Format(GetMessageSafe(1, GetResMessage("datatwiceintls")), key));
                        // Do not add x twice to VariableData, use value stored in value
                    }
                }

                line = FileSystem.LineInput(FN);
            }

            // detect multiple tool usage (e.g. PPosition and PPosition_21 --> remove _21
            int UsageCounter = -1;
            // strUsageCounter holds the suffix including the underscore, e.g. "_21" for PROGNAME
            // "P100_21"; UsageCounter above -1 only marks that such a suffix was found.
            string strUsageCounter = "";
            string progName = "";
            Match match = null;
            // Matches an underscore followed by digits at the end of the text.
            Regex reg = new Regex("(_([0-9])+?)$");

            // The suffix is detected on PROGNAME only; other keys are never inspected for their
            // own suffixes.
            if (DataValues.TryGetValue("PROGNAME", out progName))
            {
                match = reg.Match(progName);
                if (match.Success)
                {
                    int.TryParse(match.Result("$2"), out UsageCounter);
                    strUsageCounter = match.Result("$1");

                    if (CFG_RemoveProgNumber) // "RemoveProgNumber" in WT-MakeList.cfg > True
                    {
                        // With RemoveProgNumber set, "P100_21" is stored as "P100"; the key
                        // PROGNAME itself is kept.
                        DataValues["PROGNAME"] = DataValues["PROGNAME"].Substring(0, DataValues["PROGNAME"].Length - strUsageCounter.Length);
                    }
                }
            }

            // Each key ending in the suffix is stored under its base name unless that base key
            // already exists. Example: PPOSITION_21 alone becomes PPOSITION, but when PPOSITION
            // also exists, its own value is kept and PPOSITION_21 is dropped.
            if (UsageCounter > -1)
            {
                foreach (var item in DataValues.Keys)
                {
                    if (item.EndsWith(strUsageCounter))
                    {
                        // Cutting by the suffix length turns "PPOSITION_21" into "PPOSITION".
                        VarNameBase = item.Substring(0, item.Length - strUsageCounter.Length);
                        if (!DataValues.ContainsKey(VarNameBase))
                            result.Add(VarNameBase, DataValues[item]);
                    }
                    else
                        result.Add(item, DataValues[item]);
                }
            }
            else
                return DataValues; // no modifications

            return result;
        }

        /// <summary>
        /// Fills the tool list values from the configured expressions and the TLS data.
        /// </summary>
        /// <param name="VariableData"></param>

        private static void SetToolListFromData(Dictionary<string, string> VariableData)
        {
            // Each configured expression passes the same three steps in order: [name] data values
            // are inserted with quotes, SUB functions are evaluated on the quoted text, and the
            // quotes and & joins are removed. Example: [A] & [B] with A=x and B=y becomes "x" &
            // "y", then xy.
            if (!string.IsNullOrEmpty(CFG_MatNorm))
            {
                MaterialNorm = ReplaceWithVarValue(CFG_MatNorm, VariableData);
                MaterialNorm = ReplaceWithSubValue(MaterialNorm, VariableData);
                MaterialNorm = RemoveQuotes(MaterialNorm);
            }

            if (!string.IsNullOrEmpty(CFG_MatNormValue))
            {
                MaterialNormValue = ReplaceWithVarValue(CFG_MatNormValue, VariableData);
                MaterialNormValue = ReplaceWithSubValue(MaterialNormValue, VariableData);
                MaterialNormValue = RemoveQuotes(MaterialNormValue);
            }

            if (!string.IsNullOrEmpty(CFG_TLDescr))
            {
                ToolListsDescript = ReplaceWithVarValue(CFG_TLDescr, VariableData);
                ToolListsDescript = ReplaceWithSubValue(ToolListsDescript, VariableData);
                ToolListsDescript = RemoveQuotes(ToolListsDescript);
            }

            if (!string.IsNullOrEmpty(CFG_TLIdent))
            {
                L_ID = ReplaceWithVarValue(CFG_TLIdent, VariableData);
                L_ID = ReplaceWithSubValue(L_ID, VariableData);
                L_ID = RemoveQuotes(L_ID);
            }

            if (!string.IsNullOrEmpty(CFG_TLNCP))
            {
                ToolListsNCP = ReplaceWithVarValue(CFG_TLNCP, VariableData);
                ToolListsNCP = ReplaceWithSubValue(ToolListsNCP, VariableData);
                ToolListsNCP = RemoveQuotes(ToolListsNCP);
            }

            if (!string.IsNullOrEmpty(CFG_TLOrder))
            {
                ToolListsOrder = ReplaceWithVarValue(CFG_TLOrder, VariableData);
                ToolListsOrder = ReplaceWithSubValue(ToolListsOrder, VariableData);
                ToolListsOrder = RemoveQuotes(ToolListsOrder);
            }
        }

        /// <summary>
        /// Replaces every [name] in the text with the quoted data value; the name may contain any
        /// character except ].
        /// </summary>
        private static string ReplaceWithVarValue(string str, Dictionary<string, string> VariableData)
        {
            // The named group VarName captures the text between the brackets, e.g. PROGNAME from
            // [PROGNAME].
            var reg = new Regex(@"\[(?<VarName>([^\]])*)\]");
            return reg.Replace(str, new MatchEvaluator(ReplaceVar));
        }

        /// <summary>
        /// Looks the name up upper-cased in the static VariableData field filled by import from the
        /// [DATA] block, not in the dictionary passed to ReplaceWithVarValue.
        /// </summary>
        public static string ReplaceVar(Match m)
        {
            string result = "";
            // A missing name shows a message and leaves result null, which AddQuotes turns into an
            // empty quoted string.
            if (!VariableData.TryGetValue(m.Result("${VarName}").ToUpperInvariant(), out result))
            {
                MsgBox(string.Format(GetMessageSafe(2, GetResMessage("datanotfoundintls")), m.Result("${VarName}")));
            }
            // The value is quoted so that SUB("...") can find it and RemoveQuotes can join the
            // parts later.
            return AddQuotes(result);
        }

        /// <summary>
        /// Evaluates SUB("text",start,length) or SUB("text",index,'separator') calls that remain
        /// after variable insertion.
        /// </summary>
        private static string ReplaceWithSubValue(string str, Dictionary<string, string> VariableData)
        {
            // Group 2 is the quoted text, groups 3 and 4 the two parameters; the lazy groups stop
            // at the first closing parenthesis after the second comma.
            var reg = new Regex(@"(SUB\(\""(.+?)\"",(.+?),(.+?)\))");
            return reg.Replace(str, new MatchEvaluator(ReplaceSub));
        }

        /// <summary>
        /// Returns the selected part in quotes, or shows an error message and returns "" when the
        /// parameters do not fit the text.
        /// </summary>
        public static string ReplaceSub(Match CurrMatch)
        {
            string Var = "";
            string param1 = "";
            int param1Num = 0;
            string param2 = "";
            int param2Num = 0;
            var words = new List<string>();

            try
            {
                Var = CurrMatch.Result("$2").Trim();
                param1 = CurrMatch.Result("$3").Trim();
                param2 = CurrMatch.Result("$4").Trim();


                if (!int.TryParse(param1, out param1Num) && param1Num < 0)
                    throw new Exception();

                // With a quoted second parameter the text is split at its first character and the
                // start-th word is returned: SUB("A-B-C",2,'-') gives "B".
                if (param2.StartsWith("'") && param2.EndsWith("'"))
                {
                    param2 = param2.Substring(1, param2.Length - 2);
                    words.AddRange(Var.Split(param2[0]));
                    return AddQuotes(words[param1Num - 1]);
                }
                else
                {
                    // Otherwise the parameters are a 1-based start and a length: SUB("P100",2,3)
                    // gives "100". A non-numeric length becomes 0 and yields an empty string.
                    int.TryParse(param2, out param2Num);
                    // A range past the end of the text is cut at the end.
                    if ((param1Num - 1 + param2Num) > Var.Length)
                        param2Num = Var.Length - param1Num + 1;
                    // Example of the cut: SUB("P100",3,5) asks for 7 > 4 characters, so the length
                    // becomes 4 - 3 + 1 = 2 and the result is "00". A start below 1 makes
                    // Substring throw, which lands in the catch.
                    return AddQuotes(Var.Substring(param1Num - 1, param2Num));
                }
            }
            catch
            {
                MsgBox(string.Format(GetMessageSafe(3, GetResMessage("errorinsubfunction")), CurrMatch.Value));
            }
            return "";
        }

        /// <summary>
        /// Wraps a value in double quotes; a null value gives a pair of quotes with nothing
        /// between.
        /// </summary>
        private static string AddQuotes(string str)
        {
            return "\"" + str + "\"";
        }

        /// <summary>
        /// Joins quoted parts by deleting each closing-quote, &amp;, opening-quote sequence, then
        /// strips one leading and one trailing quote. Example: "x" &amp; "y" becomes "xy" and then
        /// xy.
        /// </summary>
        private static string RemoveQuotes(string str)
        {
            string res = null;
            // Whitespace around the & is matched lazily, so both "x"&"y" and "x" & "y" are joined.
            var reg = new Regex("\\\"(\\s*?)&(\\s*?)\\\"");
            res = reg.Replace(str, new MatchEvaluator(ReplaceConcat));
            // Only one quote is removed at each end, so quotes inside the text stay.
            if (res.StartsWith("\""))
                res = res.Substring(1, res.Length - 1);
            if (res.EndsWith("\""))
                res = res.Substring(0, res.Length - 1);
            return res;
        }

        /// <summary>
        /// Used as the match evaluator in RemoveQuotes; returning an empty string deletes each
        /// matched join.
        /// </summary>
        public static string ReplaceConcat(Match CurrMatch)
        {
            return "";
        }
        #endregion
    }
}
