/*
 * Reads and writes data signatures kept in a table exposed through GetAllSignatures. Each row
 * holds an encrypted table name, field name, field value and record id in columns 0–3, an
 * encrypted signature in column 4 and a plain signature id in column 5. A signature is valid when
 * the decrypted signature equals table + field + value + id joined without separators. Get returns
 * the first row matching a table, field and id. GetAll decodes every usable row. Set rebuilds and
 * encrypts the same string and hands the existing SignId, or 0, to SignIt.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.Crypt;
using Welletec.GARVANEX.PGSQL;
using Npgsql;
using System;
using System.Collections.Generic;

namespace Welletec.GARVANEX.Console.Data
{
    public class DataSign
    {
        /// <summary>
        /// Reads every signature row with a null connection and decrypts each one. It returns the
        /// first row whose names pass LikeAs against tb and fld and whose id equals the given id,
        /// or null when no row matches.
        /// </summary>
        public static DataSign Get(PGSQLEngine pgEngine, string tb, string fld, int id)
        {
            List<object[]> allSigns = pgEngine.GetAllSignatures(null);
            if (allSigns != null && allSigns.Count > 0)
            {
                foreach (object[] fieldValues in allSigns)
                {
                    string tbName = SimpleCrypt.Decrypt(CommonFunc.DBString(fieldValues[0], ""), $"DataSign({tb},{fld})", false).decryptedString;
                    string fldName = SimpleCrypt.Decrypt(CommonFunc.DBString(fieldValues[1], ""), $"DataSign({tb},{fld})", false).decryptedString;
                    string fid = SimpleCrypt.Decrypt(CommonFunc.DBString(fieldValues[3], ""), $"DataSign({tb},{fld})", false).decryptedString;
                    int intnId = 0;
                    // Rows with an empty decrypted part or an id that is not an integer are
                    // skipped.
                    if (!tbName.Empty() && !fldName.Empty() && !fid.Empty() && int.TryParse(fid, out intnId) && tbName.LikeAs(tb, false) && fldName.LikeAs(fld, false) && intnId == id) 
                    {
                        string fldValueSign = CommonFunc.DBString(fieldValues[2], "");
                        string fldValue = SimpleCrypt.Decrypt(fldValueSign, "DataSign(fldValue)", false).decryptedString;

                        string signString = SimpleCrypt.Decrypt(CommonFunc.DBString(fieldValues[4], ""), "DataSign(sign)", false).decryptedString;
                        // For example, table "orders", field "total", value "15" and id "7" give
                        // "orderstotal157". The id is taken from the stored string, not from the
                        // parsed int.
                        string cumulativeString = tbName + fldName + fldValue + fid;
                        return new DataSign
                        {
                            SignId = CommonFunc.DBInt(fieldValues[5], 0),
                            SignValid = signString == cumulativeString,
                            TbName = tbName,
                            FldName = fldName,
                            FldValue = fldValue,
                            Id = intnId
                        };
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same decoding as Get but without filtering, and passes conn through. It always
        /// returns a list, empty when there are no rows.
        /// </summary>
        public static List<DataSign> GetAll(PGSQLEngine pgEngine, NpgsqlConnection conn = null) 
        {
            List <DataSign> retList = new List<DataSign>();   
            List<object[]> allSigns = pgEngine.GetAllSignatures(conn);
            if (allSigns != null && allSigns.Count > 0)
            {
                foreach (object[] fieldValues in allSigns)
                {
                    string tbName = SimpleCrypt.Decrypt(CommonFunc.DBString(fieldValues[0], ""), "DataSign(tbName),GetAll", false).decryptedString;
                    string fldName = SimpleCrypt.Decrypt(CommonFunc.DBString(fieldValues[1], ""), "DataSign(fldName),GetAll", false).decryptedString;
                    string fid = SimpleCrypt.Decrypt(CommonFunc.DBString(fieldValues[3], ""), "DataSign(fldId),GetAll", false).decryptedString;
                    int intnId = 0;
                    if (!tbName.Empty() && !fldName.Empty() && !fid.Empty() && int.TryParse(fid, out intnId))
                    {
                        string fldValueSign = CommonFunc.DBString(fieldValues[2], "");
                        string fldValue = SimpleCrypt.Decrypt(fldValueSign, "DataSign(fldValue),GetAll", false).decryptedString;
                        string signString = SimpleCrypt.Decrypt(CommonFunc.DBString(fieldValues[4], ""), "DataSign(sign),GetAll", false).decryptedString;
                        string cumulativeString = tbName + fldName + fldValue + fid;
                        retList.Add(new DataSign
                        {
                            SignId = CommonFunc.DBInt(fieldValues[5], 0),
                            SignValid = signString == cumulativeString,
                            TbName = tbName,
                            FldName = fldName,
                            FldValue = fldValue,
                            Id = intnId
                        });
                    }
                }
            }
            return retList;
        }
        /// <summary>
        /// Finds an existing signature by exact equality on the decrypted names and id, not by
        /// LikeAs as Get does. The matched SignId is passed to SignIt, or 0 when nothing matched.
        /// </summary>
        public static bool Set(PGSQLEngine pgEngine, string tbName, string fldName, string fldValue, int id, NpgsqlConnection conn = null) 
        {
            List<DataSign> all = GetAll(pgEngine, conn);
            DataSign exist = all.Find(sgn => sgn.TbName == tbName &&  sgn.FldName == fldName && sgn.Id == id);
            // Built from the plain values before they are overwritten with their encrypted forms.
            // This keeps it in step with how Get and GetAll rebuild the string when reading.
            string cumulativeString = tbName + fldName + fldValue + id.ToString();
            tbName = SimpleCrypt.Encrypt(tbName, false);
            fldName = SimpleCrypt.Encrypt(fldName, false);
            string sid = SimpleCrypt.Encrypt(id.ToString(), false);
            fldValue = SimpleCrypt.Encrypt(fldValue, false);
            string sign = SimpleCrypt.Encrypt(cumulativeString, false);

            return pgEngine.SignIt(tbName, fldName, fldValue, sid, sign, exist?.SignId ?? 0, conn);
        }


        /// <summary>
        /// SignValid and SignId have private setters, so only Get and GetAll fill them from stored
        /// rows.
        /// </summary>
        public bool SignValid { get; private set; } = false;
        public int SignId { get; private set; } = 0;
        public string TbName { get; set; } = string.Empty;
        public string FldName { get; set; } = string.Empty;
        public string FldValue { get; set; } = string.Empty;
        public int Id { get; set; } = 0;

    }
}
