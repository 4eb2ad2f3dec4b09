/*
 * Loads a user by name from Users, then that user's right names from UserRights, into a list that
 * GetRight searches.
 */
using System.Collections.Generic;
using System.Data;

namespace GalviDex.Base
{
    /// <summary>
    /// A user of the Users table with the rights of UserRights.
    /// </summary>
    public class AppUser
    {
        public int Nr;
        public string Name;
        private readonly List<string> rights = new List<string>();

        /// <summary>
        /// null when no user has that name.
        /// </summary>
        public static AppUser GetUserByName(WTDataProvider wtdp, string name)
        {
            using (WTDataSet ds = wtdp.OpenDataset("SELECT Nr, Name FROM Users WHERE Name=@Name;",
                       new[] { new QueryParametersDefinition("@Name", DbType.String, 0, "Name", name) }))
            {
                // No matching row returns null before any rights are read.
                if (ds.IsEmpty())
                    return null;
                // If several users share the name, the first row wins.
                var user = new AppUser { Nr = ds.GetFieldValueAsInt("Nr"), Name = ds.GetFieldValueAsString("Name") };
                // Rights are read once, by the user's Nr, when the user is looked up. Later
                // changes in the table are not seen by this object.
                using (WTDataSet rs = wtdp.OpenDataset("SELECT RightName FROM UserRights WHERE UserNr=@UserNr;",
                           new[] { new QueryParametersDefinition("@UserNr", DbType.Int32, 0, "UserNr", user.Nr) }))
                    foreach (DataRow row in rs.GetRows())
                        user.rights.Add(WTDataProvider.GetFieldValueAsString(row, "RightName"));
                return user;
            }
        }

        public bool GetRight(string right)
        {
            // List.Contains uses default string equality, so a right must match exactly, including
            // case.
            return rights.Contains(right);
        }
    }
}
