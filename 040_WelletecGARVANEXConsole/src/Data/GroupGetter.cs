/*
 * Loads group rows through ConsolePGSQLEngine and turns each one into a GroupModel. Get passes an
 * optional where text to GetGroups and maps each returned object array by column position. It
 * parses the stored filter JSON and marks the group as fixed when the username given at
 * construction is in that row's who_fixed array. GetAll is Get with an empty where.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data.Model;
using Welletec.GARVANEX.PGSQL;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.GARVANEX.Console.Data
{
    public class GroupGetter
    {
        ConsolePGSQLEngine pgEngine;
        /// <summary>
        /// Matched against each row's who_fixed array to set GroupModel.Fix.
        /// </summary>
        string Username { get; set; }
        public GroupGetter(ConsolePGSQLEngine pgEngine, string username)
        {
            this.pgEngine = pgEngine;
            Username = username;
        }
        public List<GroupModel> Get(string where = "")
        {
            List<GroupModel> r = new List<GroupModel>();
            List<object[]> dbi = new List<object[]>();
            
            dbi = pgEngine.GetGroups(where);        
            // A null or empty result gives an empty list, never null.
            if (dbi != null && dbi.Count() > 0)
            {
                foreach (object[] o in dbi)
                {
                    //DB_Id, DB_Name, DB_Domain, DB_Description, DB_Author, DB_Personal, DB_WhoFixed {username:family}, DB_Filter, DB_Isolated};
                    GroupModel group = new GroupModel();
                    group.Id = CommonFunc.DBInt(o[0], 0);
                    group.Name = CommonFunc.DBString(o[1], "");
                    group.Domain = CommonFunc.DBString(o[2], "");
                    group.Description = CommonFunc.DBString(o[3], "");
                    group.Author = CommonFunc.DBString(o[4], "");
                    group.Personal = CommonFunc.DBBool(o[5], false);
                    // Index 6 (who_fixed) is skipped here and read below as a string array.
                    group.FilterJson = CommonFunc.DBString(o[7], "");
                    group.Isolated = CommonFunc.DBBool(o[8], false);
                    group.Filter = null;
                    
                    if (!string.IsNullOrEmpty(group.FilterJson))
                    {
                        // Deserialize may return null; the raw JSON then stays in FilterJson, but
                        // the group is not dynamic, since Dynamic depends on Filter.
                        group.Filter = FilterModel.Deserialize(group.FilterJson);
                        if (group.Filter != null)
                        {
                            group.Filter.Json = group.FilterJson;
                        }
                    }
                    string[] whoFix = CommonFunc.DBStringArray(o[6]);
                    // With a null array, Fix keeps its default of false.
                    if (whoFix != null)
                    {
                        group.Fix = whoFix.Contains(Username);
                    }
                    
                    group.DomainGroup = !string.IsNullOrEmpty(group.Domain);

                    r.Add(group);
                }
            }
            return r;
        }
        public List<GroupModel> GetAll()
        {
            return Get("");
        }
    }    
}
