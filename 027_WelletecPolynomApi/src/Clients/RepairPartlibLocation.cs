/*
 * Repairs location strings of the form "PART:<class>[p1;p2;...]" or "SHORTLOC:<class>[...]" by
 * rewriting their semicolon-separated parameters according to the class name between the prefix
 * and the bracket. RepairLoc splits the parameters and sends a location down one of two routes. If
 * the parameters contain a view keyword, it goes to the big route: RepairBigLoc, an optional
 * bad-class pass, then RepairBigLocation. Otherwise it goes to the small route: RepairSmallLoc,
 * then RepairSmallLocation. Each route runs a fixed chain of class-keyed steps that pass the
 * string along by ref, so each step sees what the earlier steps wrote. The static class tables are
 * searched by linear scan or binary search. The numbered patches edit a parsed parameter list, and
 * CreateLocation rebuilds the string from it.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Clients
{
    public static partial class RepairPartlibLocation
    {
        /// <summary>
        /// Full-view prefix; its length of 5 is why class names are cut with Substring(5, ...) and
        /// brackets are searched from index 5.
        /// </summary>
        private const string cPart = "PART:";
        /// <summary>
        /// Short-view prefix; its length of 9 matches the Substring(9, ...) offsets used for short
        /// locations.
        /// </summary>
        private const string cShortLoc = "SHORTLOC:";

        /// <summary>
        /// Восстановить значения атрибутов в главной группе локализации по ссылке на справочник
        /// </summary>
        /// <param name="aLocation">Исправляемая локализация</param>
        /// <returns>Исправленная локализация</returns>
        public static string RepairBigLoc(string aLocation, bool is3D)
        {
            string result = aLocation;

            // The bad-class pass runs before the general chain, so the general steps see the
            // patched parameters.
            if (is3D)
            {
                RepairOld3DBigLocation(ref result);
            }

            // Runs whether or not the bad-class pass ran; is3D also picks the view flags handed to
            // RemoveExtraParametersByView.
            RepairBigLocation(ref result, is3D);

            return result;
        }

        /// <summary>
        /// Восстановить значения атрибутов в выпадающей группе локализации по ссылке на справочник
        /// </summary>
        /// <param name="aLocation">Исправляемая локализация</param>
        /// <returns>Исправленная локализация</returns>
        public static string RepairSmallLoc(string aLocation)
        {
            string result = aLocation;

            // Works on a local copy and returns it; the flag telling whether anything changed is
            // dropped here.
            RepairSmallLocation(ref result);

            return result;
        }

        /// <summary>
        /// Восстановить значения атрибутов в локализации по ссылке на справочник
        /// </summary>
        /// <param name="aLocation">Исправляемая локализация</param>
        /// <returns>Исправленная локализация</returns>
        public static string RepairLoc(string aLocation)
        {
            string result;
            var locParams = new List<string>();
            // Is -1 when there is no '['; GetLocParams then starts at index 0 and splits the whole
            // string.
            int bracketInd = aLocation.IndexOf("[");

            GetLocParams(aLocation, bracketInd, locParams);

            // List.IndexOf compares whole parameters, so a direction word counts only when it is
            // an entire parameter, not part of a longer one.
            bool is3D = locParams.IndexOf("Спереди") >= 0 || locParams.IndexOf("Сзади") >= 0 || locParams.IndexOf("Слева") >= 0 || locParams.IndexOf("Справа") >= 0 || locParams.IndexOf("Сверху") >= 0 || locParams.IndexOf("Снизу") >= 0;
            bool isBig = locParams.IndexOf("Стандартный") >= 0 || locParams.IndexOf("Расширенный") >= 0 || locParams.IndexOf("Упрощенный") >= 0;
            // True only when a view keyword is present and no direction word is, and this value is
            // what RepairBigLoc receives as is3D. Example: [Стандартный;...] without any direction
            // word gives true; [Стандартный;Слева;...] gives false, so the bad-class pass is
            // skipped.
            bool is3DBig = isBig && !is3D ;
            // Without a view keyword the location takes the small route, whatever its prefix.
            if (isBig)
                result = RepairBigLoc(aLocation, is3DBig);
            else
                result = RepairSmallLoc(aLocation);

            return result;
        }

        #region Исправление размещений

        #region ОБЩЕЕ

        /// <summary>
        /// Runs the fix chain for the full view and returns true if any step reports a change. Only
        /// strings that begin with "PART:" and contain '[' after the prefix are touched; all others
        /// come back unchanged with false.
        /// </summary>
        private static bool RepairBigLocation(ref string aLocation, bool is3D)
        {
            bool result = false;

            // IndexOf == 0 demands the prefix at the very start; a SHORTLOC: string falls through
            // untouched here.
            if (aLocation.IndexOf(cPart) == 0)
            {
                // Searching from 5 skips the prefix; i > 0 means a bracket was found after it.
                int i = aLocation.IndexOf("[", 5);
                if (i > 0)
                {
                    string pclass;
                    bool bRes;
                    // Example: "PART:ABC[x;y]" gives i = 8, so pclass is "ABC".
                    pclass = aLocation.Substring(5, i - 5);

                    // Перед проверкой badclass проверяем/исправляем размещения для наших классов
                    if (IsOurClass(pclass))
                    {
                        // Matches only when the whole location equals a table entry, not a part of
                        // it.
                        int ind = LocHasIncorrectMaterialName(aLocation);
                        // result is still false here, so assigning instead of OR-ing loses
                        // nothing.
                        if (ind >= 0)
                            result = RepairMaterialName(ref aLocation, ind);
                    }

                    // From here on each step takes the string left by the previous one, so moving
                    // a step changes what later steps match against.
                    if (IsOurClass(pclass))
                    {
                        bRes = UpdateMaterialNameText(ref aLocation);
                        result |= bRes;
                    }

                    if (IsMaterialNameFixClass(pclass))
                    {
                        bRes = UpdateMaterialName(ref aLocation);
                        result |= bRes;
                    }

                    // The extra-parameter step runs before the missing-parameter step, so missing
                    // parameters are judged on the trimmed list.
                    bRes = RepairBigLocationExtraParameters(ref aLocation);
                    result |= bRes;

                    bRes = RepairBigLocationMissingParameters(ref aLocation);
                    result |= bRes;
                    if (IsOurClass(pclass))
                    {
                        // false marks the full view, as opposed to the short view in
                        // RepairSmallLocation.
                        bRes = RemoveSixthParameter(pclass, ref aLocation, false);
                        result |= bRes;
                    }

                    // Runs for every class; the class name is passed so the callee can decide.
                    bRes = InsertMissingYesNoParameter(pclass, ref aLocation, false);
                    result |= bRes;

                    // From here on, fixes run only for exact class names in each list; a class
                    // missing from a list never reaches that fix.
                    if (pclass == "_04113D1195FC4197" || pclass == "_AA0C5ACD3B754BFA") // Аутсорсинг
                    {
                        bRes = RepairFiguresPairedWith273(ref aLocation);
                        result |= bRes;
                    }

                    if (pclass == "BD5A_311A95201B7A4261" || pclass == "BD5A_38C3E3609DC947BE") // Аутсорсинг
                    {
                        bRes = ReplaceFirstValue22With24(ref aLocation);
                        result |= bRes;
                    }

                    if (pclass == "A86A9_7094AA883C2E48E0" || 
                        pclass == "A86A9_5D979FD13E7E4F93" || 
                        pclass == "A86A9_3A70866A99CD42F4" || 
                        pclass == "A86A9_5F957DB9B78F4A55" || 
                        pclass == "A86A9_EDBD84EA232B4653" || 
                        pclass == "A86A9_BF5542C0EFA6468D" || 
                        pclass == "A86A9_CCDBE6065FC44FD6" || 
                        pclass == "A86A9_82D3C03C7C0B4A98" || 
                        pclass == "A86A9_9876F156B93C4E5F" || 
                        pclass == "A86A9_FC44E99CD7EE4063" || 
                        pclass == "Root±160±30±80±10" ||
                        pclass == "Root±160±30±70±10" ||
                        pclass == "Root±160±30±70±20" ||
                        pclass == "Root±160±30±80±20" ||
                        pclass == "Root±160±30±80±30"  )
                    {
                        bRes = InsertMaterialClass(ref aLocation);
                        result |= bRes;
                    }

                    // Runs for every class, after the class-specific material insertion.
                    bRes = UpdateSteel45GStandard(ref aLocation);
                    result |= bRes;

                    if (pclass == "B619_8F90CE1500614219")
                    {
                        bRes = FixUhl3Spelling(ref aLocation);
                        result |= bRes;
                    }

                    if (pclass == "A259_FD51AEB142C14039" || 
                        pclass == "A259_E539FECE754243FA" || 
                        pclass == "A259_D04F580C92714DC4" || 
                        pclass == "A259_D566AF6727CE4DA3" || 
                        pclass == "A259_B7D466B612184360")
                    {
                        // For the full view the flags are !is3D and is3D, so exactly one of the
                        // two is set; the short-view flag is false.
                        bRes = RemoveExtraParametersByView(pclass, !is3D, is3D, false, ref aLocation);
                        result |= bRes;
                    }

                    if ( pclass == "A86A9_E4169C5C7E374B35" ||
                        pclass == "A86A9_082FA34133104A09" ||
                        pclass == "A86A9_64015BC631CF4A88")
                    {
                        // Last step in the chain, so it sees the string as every earlier step left
                        // it.
                        bRes = RepairTrailingSpaces(ref aLocation);
                        result |= bRes;                        
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Проверка размещения с исправлением 
        /// </summary>
        /// <param name="aLocation"> Проверяемое и исправляемое размещение</param>
        /// <returns>Признак того,была ли выполнена подмена</returns>
        private static bool RepairSmallLocation(ref string aLocation)
        {
            bool result = false;

            // Both prefixes are accepted, but only at the start of the string.
            if (aLocation.IndexOf(cPart) == 0 || aLocation.IndexOf(cShortLoc) == 0)
            {
                bool bRes;
                // Searching from 5 also works for "SHORTLOC:", because its 9 prefix characters
                // contain no '['.
                int i = aLocation.IndexOf("[", 5);
                string pclass = string.Empty;
                // The class starts at 5 or 9 depending on the prefix; when no bracket is found
                // pclass stays empty and nothing below runs.
                if (i > 0 && aLocation.IndexOf(cPart) > -1)
                {
                    pclass = aLocation.Substring(5, i - 5);
                }
                else if (i > 0 && aLocation.IndexOf(cShortLoc) > -1)
                {
                    pclass = aLocation.Substring(9, i - 9);
                }

                if (i > 0)
                {
                    // Bad-class patches run first here, inside the same chain. They rebuild
                    // through CreateLocation, which writes the "PART:" prefix, so a "SHORTLOC:"
                    // location that is patched comes back as "PART:".
                    if (IsBadClass(pclass, out int ind))
                    {
                        result = RepairSmallLocBadClass(ind, pclass, ref aLocation);
                    }

                    // Исправляем размещения для наших классов
                    if (IsOurClass(pclass))
                    {
                        int index = LocHasIncorrectMaterialName(aLocation);
                        // When this branch runs it sets result to true, which is the same value
                        // any earlier bad-class patch reported.
                        if (index >= 0)
                            result = RepairMaterialName(ref aLocation, index);
                    }

                    if (IsOurClass(pclass))
                    {
                        bRes = UpdateMaterialNameText(ref aLocation);
                        result |= bRes;
                    }


                    if (IsMaterialNameFixClass(pclass))
                    {
                        bRes = UpdateMaterialName(ref aLocation);
                        result |= bRes;
                    }

                    // The short-view trimming and completion run in the same order as in the full
                    // view: extra parameters first, then missing ones.
                    bRes = RepairSmallLocationExtraParameters(ref aLocation);
                    result |= bRes;


                    bRes = RepairSmallLocationMissingParameters(ref aLocation);
                    result |= bRes;

                    if (IsOurClass(pclass))
                    {
                        // true marks the short view for the callee.
                        bRes = RemoveSixthParameter(pclass, ref aLocation, true);
                        result |= bRes;
                    }

                    bRes = InsertMissingYesNoParameter(pclass, ref aLocation, true);
                    result |= bRes;

                    if (pclass == "_04113D1195FC4197" || pclass == "_AA0C5ACD3B754BFA") // Аутсорсинг
                    {
                        bRes = RepairFiguresPairedWith273(ref aLocation);
                        result |= bRes;
                    }

                    if (pclass == "BD5A_311A95201B7A4261" || pclass == "BD5A_38C3E3609DC947BE") // Аутсорсинг
                    {
                        bRes = ReplaceFirstValue22With24(ref aLocation);
                        result |= bRes;
                    }


                    if (pclass == "A86A9_7094AA883C2E48E0" ||
                        pclass == "A86A9_5D979FD13E7E4F93" ||
                        pclass == "A86A9_3A70866A99CD42F4" ||
                        pclass == "A86A9_5F957DB9B78F4A55" ||
                        pclass == "A86A9_EDBD84EA232B4653" ||
                        pclass == "A86A9_BF5542C0EFA6468D" ||
                        pclass == "A86A9_CCDBE6065FC44FD6" ||
                        pclass == "A86A9_82D3C03C7C0B4A98" ||
                        pclass == "A86A9_9876F156B93C4E5F" ||
                        pclass == "A86A9_FC44E99CD7EE4063" ||
                        pclass == "Root±160±30±80±10" ||
                        pclass == "Root±160±30±70±10" ||
                        pclass == "Root±160±30±70±20" ||
                        pclass == "Root±160±30±80±20" ||
                        pclass == "Root±160±30±80±30")
                    {
                        bRes = InsertMaterialClass(ref aLocation);
                        result |= bRes;
                    }

                    bRes = UpdateSteel45GStandard(ref aLocation);
                    result |= bRes;

                    if (pclass == "B619_8F90CE1500614219")
                    {
                        bRes = FixUhl3Spelling(ref aLocation);
                        result |= bRes;
                    }

                    if (pclass == "A259_FD51AEB142C14039" ||
                        pclass == "A259_E539FECE754243FA" ||
                        pclass == "A259_D04F580C92714DC4" ||
                        pclass == "A259_D566AF6727CE4DA3" ||
                        pclass == "A259_B7D466B612184360")
                    {
                        // The short view passes false, false, true, so neither full-view flag is
                        // set.
                        bRes = RemoveExtraParametersByView(pclass, false, false, true, ref aLocation);
                        result |= bRes;
                    }

                    if (pclass == "A86A9_E4169C5C7E374B35" ||
                        pclass == "A86A9_082FA34133104A09" ||
                        pclass == "A86A9_64015BC631CF4A88")
                    {
                        bRes = RepairTrailingSpaces(ref aLocation);
                        result |= bRes;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Исправление размещения для 3D-файлов
        /// </summary>
        /// <param name="aLocation"></param>
        private static void RepairOld3DBigLocation(ref string aLocation)
        {
            // Only "PART:" locations with a bracket are considered; this pass does nothing unless
            // the class is in BadClasses.
            if (aLocation.IndexOf(cPart) == 0)
            {
                int i = aLocation.IndexOf('[', 5);
                if (i > 0)
                {
                    string pclass = aLocation.Substring(5, i - 5);

                    // Проверяем размещения для BadClasses
                    if (IsBadClass(pclass, out int ind))
                    {
                        // The returned change flag is dropped; RepairBigLocation reports its own
                        // flag afterwards.
                        RepairBigLocationBadClass(ind, pclass, ref aLocation);
                    }
                }
            }
        }

        /// <summary>
        /// Проверка на вхождение pClass в BadClasses
        /// </summary>
        /// <param name="aClass">входной параметр - Класс внешнего объекта</param>
        /// <param name="index">выходной параметр - номер в BadClasses</param>
        /// <returns></returns>
        private static bool IsBadClass(string aClass, out int index)
        {
            // BadClasses is a flat array of pairs (class name at even index, patch number at the
            // next odd index); this is a binary search over the class names only.
            bool result = false;
            // Поиск начинается с левой границы
            int left = 0;
            // Количество пар (класс, номер патча)
            int count = (BadClasses.Length + 1) / 2;

            index = -1;
            // Narrows the window [left, left + count) of pair indices until it is empty. Example
            // with 5 pairs: the first probe is pair 2; if aClass sorts after it, left = 3 and
            // count = 2, and the next probe is pair 4.
            while (count > 0)
            {
                int i = count / 2;
                index = left + i;
                // string.Compare uses the current culture's ordering, so the class names in
                // BadClasses must be sorted by that same ordering or matches can be missed.
                int rc = string.Compare(aClass, BadClasses[2 * index]);
                if (rc == 0)
                {
                    result = true;
                    return result;
                }
                if (rc > 0)
                {
                    left = index + 1;
                    // Drops the probed pair and everything before it from the window.
                    count -= i + 1;
                }
                else
                {
                    count = i;
                }
            }
            // On a miss, index still holds the last probed pair, so callers may only use it when
            // the result is true.
            return result;
        }

        /// <summary>
        /// This is a linear scan, so MaterialNameFixClasses needs no particular order.
        /// </summary>
        private static bool IsMaterialNameFixClass(string aClass)
        {
            bool result = false;
            int max = MaterialNameFixClasses.Length;
            for (int i = 0; i < max; i++)
            {
                // A zero from culture-aware string.Compare counts as a match.
                if (string.Compare(MaterialNameFixClasses[i], aClass) == 0)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Проверка на вхождение в "наши классы" бинарным поиском
        /// </summary>
        /// <param name="aClass"></param>
        /// <returns></returns>
        private static bool IsOurClass(string aClass)
        {
            // Binary search over OurClasses, which must be sorted by the same culture-aware
            // string.Compare ordering; it works like IsBadClass but over a plain array, not pairs.
            bool result = false;
            int left = 0;
            int count = OurClasses.Length;

            while (count > 0)
            {
                int i = count / 2;
                int ind = left + i;
                int rc = string.Compare(aClass, OurClasses[ind]);
                if (rc == 0)
                {
                    result = true;
                    break;
                }

                if (rc > 0)
                {
                    left = ind + 1;
                    count -= i + 1;
                }
                else
                {
                    count = i;
                }
            }
            return result;
        }

        /// <summary>
        /// Fills aParams with the parameters after the '[' at index p, split on ';'. Example:
        /// "PART:X[a;b;c]" with p = 6 yields a, b, c. The list is appended to, not cleared.
        /// </summary>
        private static void GetLocParams(string aLocation, int p, List<string> aParams)
        {
            // Moves past the bracket so the first parameter does not include it.
            p++;
            int i = aLocation.IndexOf(';', p);
            while (i > 0)
            {
                aParams.Add(aLocation.Substring(p, i - p));
                p = i + 1;
                i = aLocation.IndexOf(';', p);
            }
            // The last parameter runs to the end of the string minus one character, which drops
            // the closing ']'.
            aParams.Add(aLocation.Substring(p, aLocation.Length - p - 1));
        }

        /// <summary>
        /// Rebuilds a full-view location from a class and parameters, always with the "PART:"
        /// prefix, whatever prefix the input had.
        /// </summary>
        private static void CreateLocation(string aClass, List<string> aParams, out string aLocation)
        {
            aLocation = string.Empty;
            string joinedParams = string.Empty;
            for (int i = 0; i < aParams.Count - 1; i++)
            {
                joinedParams = joinedParams + aParams[i] + ";";
                // The whole string is rebuilt on each pass and only the last pass's value is kept.
                // Example: X with [a, b, c] gives "PART:X[a;b;c]".
                aLocation = cPart + aClass + "[" + joinedParams + aParams[aParams.Count - 1] + "]";
            }
        }

        /// <summary>
        /// Returns the row index of C_Material_Names_Table whose first column equals the entire
        /// location, or -1 if none does.
        /// </summary>
        private static int LocHasIncorrectMaterialName(string aLocation)
        {
            int result = -1;
            int max = C_Material_Names_Table.Length;
            for (int i = 0; i < max; i++)
            {
                // Rows are scanned in order and the first exact match wins.
                if (C_Material_Names_Table[i][0] == aLocation)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        private static bool RepairMaterialName(ref string aLocation, int ind)
        {
            // The old text is the whole location, so the result is the row's second column; the
            // method always reports a change.
            aLocation = aLocation.Replace(C_Material_Names_Table[ind][0], C_Material_Names_Table[ind][1]);
            return true;
        }

        #region работа с таблицей BadClasses

        /// <summary>
        /// Applies the short-view patch given by the patch number stored in the pair at idx.
        /// locParams is parsed once and handed to whichever patch runs, which rewrites aLocation
        /// from it.
        /// </summary>
        private static bool RepairSmallLocBadClass(int idx, string pclass, ref string aLocation)
        {
            var locParams = new List<string>();
            int i = aLocation.IndexOf("[", 5);
            // The search starts at 5 as in RepairSmallLocation, so it finds the same bracket for
            // either prefix.
            GetLocParams(aLocation, i, locParams);
            // If the patch number does not parse, patchNumber stays 0, no patch runs, and the method
            // returns false.
            int.TryParse(BadClasses[2 * idx  + 1], out int patchNumber);

            // Each patch number selects one call. The index and count arguments belong to the
            // short view and differ from the full-view dispatcher below, so a change to one patch
            // must be made in both places.
            if (patchNumber == 1)
            {
                Patch_01(3, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 2)
            {
                Patch_01(2, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 3)
            {
                // Patches 3, 4, 5, 16, 17, 29 and 30 all insert the same two values; they differ
                // only in position and in the count below which the insertion happens.
                Patch_02(0, 0, 7, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 4)
            {
                Patch_02(2, 2, 7, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 5)
            {
                Patch_02(1, 1, 6, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 6)
            {
                Patch_03(2, 6, "Золото", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 7)
            {
                Patch_03(0, 6, "H", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 8)
            {
                Patch_03(1, 5, "H", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 9)
            {
                Patch_03(0, 7, "5H6H", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 10)
            {
                // Patches 10 to 13 and 28 insert a note right after the material parameter: the
                // insert index is always one past the material index.
                Patch_04(2, 3, 6, Patch_04_Table_1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 11)
            {
                Patch_04(2, 3, 5, Patch_04_Table_1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 12)
            {
                Patch_04(3, 4, 5, Patch_04_Table_1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 13)
            {
                Patch_04(4, 5, 9, Patch_04_Table_1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 14)
            {
                Patch_03(0, 4, "H", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 15)
            {
                Patch_05(3, 5, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 16)
            {
                Patch_02(0, 0, 6, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 17)
            {
                Patch_02(1, 1, 7, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 18)
            {
                // In the short view, patches 18 to 21 and 31 insert "After riveting"; the full
                // view instead moves an existing riveting note with Patch_06.
                Patch_03(1, 4, "After riveting", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 19)
            {
                Patch_03(0, 5, "After riveting", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 20)
            {
                Patch_03(1, 7, "After riveting", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 21)
            {
                Patch_03(2, 5, "After riveting", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 22)
            {
                Patch_07(0, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 23)
            {
                // Patch 23 uses index 0 here, the same as patch 22, while the full view uses index
                // 1.
                Patch_07(0, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 24)
            {
                Patch_05(2, 5, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 25)
            {
                Patch_05(4, 7, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 26)
            {
                // true makes Patch_08 also drop a leading bend value from 7-parameter lists.
                Patch_08(pclass, locParams, ref aLocation, true);
            }
            if (patchNumber == 27)
            {
                Patch_09(7, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 28)
            {
                Patch_04(2, 3, 7, Patch_04_Table_1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 29)
            {
                Patch_02(0, 0, 6, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 30)
            {
                Patch_02(1, 1, 6, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 31)
            {
                Patch_03(1, 6, "After riveting", pclass, locParams, ref aLocation);
            }
            // There is no branch for 32 in the short view, yet any nonzero patchNumber still makes the
            // method return true.
            if (patchNumber == 33)
            {
                Patch_SteelStandards(pclass, locParams, ref aLocation, true);
            }
            return patchNumber != 0;
        }

        /// <summary>
        /// Full-view counterpart of RepairSmallLocBadClass. It takes the same patch numbers but
        /// with full-view indices and counts, and it has its own branch for 32.
        /// </summary>
        private static bool RepairBigLocationBadClass(int idx, string pclass, ref string aLocation)
        {
            var locParams = new List<string>();
            int i = aLocation.IndexOf("[", 5);
            GetLocParams(aLocation, i, locParams);
            // As in the short view, a patch number that fails to parse leaves 0, so no patch runs
            // and false is returned.
            int.TryParse(BadClasses[2 * idx  + 1], out int patchNumber);

            if (patchNumber == 1)
            {
                Patch_01(3, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 2)
            {
                Patch_01(2, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 3)
            {
                // Example of the view offset: patch 3 here only inserts when there are fewer than
                // 8 parameters, where the short view uses 7.
                Patch_02(0, 0, 8, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 4)
            {
                Patch_02(2, 2, 8, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 5)
            {
                Patch_02(1, 1, 7, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 6)
            {
                Patch_03(3, 7, "Золото", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 7)
            {
                Patch_03(0, 7, "H", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 8)
            {
                Patch_03(1, 6, "H", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 9)
            {
                Patch_03(0, 8, "5H6H", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 10)
            {
                Patch_04(5, 6, 9, Patch_04_Table_1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 11)
            {
                Patch_04(3, 4, 6, Patch_04_Table_1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 12)
            {
                Patch_04(4, 5, 6, Patch_04_Table_1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 13)
            {
                Patch_04(6, 7, 11, Patch_04_Table_1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 14)
            {
                Patch_03(0, 5, "H", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 15)
            {
                Patch_05(4, 6, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 16)
            {
                Patch_02(0, 0, 7, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 17)
            {
                Patch_02(1, 1, 8, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 18)
            {
                // Patches 18 to 21 and 31 move an existing riveting note forward instead of
                // inserting one.
                Patch_06(3, 1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 19)
            {
                Patch_06(2, 0, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 20)
            {
                Patch_06(4, 1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 21)
            {
                Patch_06(4, 2, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 22)
            {
                Patch_07(0, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 23)
            {
                // Index 1 here, unlike patch 22.
                Patch_07(1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 24)
            {
                Patch_05(3, 6, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 25)
            {
                Patch_05(5, 8, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 26)
            {
                Patch_08(pclass, locParams, ref aLocation, false);
            }
            if (patchNumber == 27)
            {
                Patch_09(9, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 28)
            {
                Patch_04(4, 5, 9, Patch_04_Table_1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 29)
            {
                // Patches 29 and 30 swap the first two parameters before inserting, unlike the
                // short view's Patch_02.
                Patch_10(0, 0, 7, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 30)
            {
                Patch_10(1, 1, 7, "Нет", "Без покрытия", pclass, locParams, ref aLocation);
            }
            if (patchNumber == 31)
            {
                Patch_06(3, 1, pclass, locParams, ref aLocation);
            }
            if (patchNumber == 32)
            {
                // Patch 32 is handled only in this dispatcher.
                Patch_11(pclass, locParams, ref aLocation);
            }
            if (patchNumber == 33)
            {
                Patch_SteelStandards(pclass, locParams, ref aLocation, false);
            }
            // Any nonzero patch number counts as a change, even when the chosen patch found
            // nothing to edit.
            return patchNumber != 0;
		}

        // Исправление опечатки "fase" -> "face"
        private static void Patch_01(int aIdx, string aClass, List<string> aParams, ref string aLocation)
        {
            // Needs at least aIdx + 1 parameters, or the List indexer throws; the location is
            // rebuilt even when no typo was found.
            if (aParams[aIdx] == "With washer fase")
                aParams[aIdx] = "With washer face";
            if (aParams[aIdx] == "Without washer fase")
                aParams[aIdx] = "Without washer face";
            CreateLocation(aClass, aParams, out aLocation);
        }

        // добавление "Без покрытия" и "Нет" в параметры локализации
        private static void Patch_02(int aIdx1, int aIdx2, int aCnt, string aPar1, string aPar2, string aClass, List<string> aParams, ref string aLocation)
        {
            // Only lists shorter than aCnt are completed; at aCnt or more they are left as they
            // are.
            if (aParams.Count < aCnt)
            {
                aParams.Insert(aIdx2, aPar2);
                // aPar2 is inserted first, so when both indices are equal aPar1 ends up before it.
                // Example with idx 0, 0: [x, y] becomes [Нет, Без покрытия, x, y].
                aParams.Insert(aIdx1, aPar1);
            }
            // Always rebuilds, so the output takes CreateLocation's "PART:" form even when nothing
            // was inserted.
            CreateLocation(aClass, aParams, out aLocation);
        }

        // добавление недостающего параметра в локализацию
        private static void Patch_03(int aIdx, int aCnt, string aPar, string aClass, List<string> aParams, ref string aLocation)
        {
            if (aParams.Count < aCnt)
            {
                // The value at aIdx is read before inserting, so the list needs more than aIdx
                // parameters; a value already in place is not duplicated.
                if (aParams[aIdx] != aPar)
                {
                    aParams.Insert(aIdx, aPar);
                }
            }
            CreateLocation(aClass, aParams, out aLocation);
        }

        // вставка дополнительных примечаний в зависимости от материала
        private static void Patch_04(int aMatIdx, int aInsIdx, int aCnt, string[] aETATable, string aClass, List<string> aParams, ref string aLocation)
        {
            if (aParams.Count < aCnt)
            {
                // Falls back to the note of the table's first pair when the material is not found.
                string note = aETATable[1];
                // The table holds material/note pairs, so the pair count is half the length.
                int max = aETATable.Length / 2;
                for (int i = 0; i < max; i++)
                {
                    if (aETATable[2 * i] == aParams[aMatIdx])
                    {
                        note = aETATable[2 * i + 1];
                        break;
                    }
                }
                // The material is read before the insert, and all callers insert at aMatIdx + 1,
                // so the note follows its material.
                aParams.Insert(aInsIdx, note);
                // Rebuilding happens only in this branch; at aCnt or more parameters aLocation is
                // left untouched.
                CreateLocation(aClass, aParams, out aLocation);
            }
        }

        // удаление лишнего параметра, не представленного в размещении
        private static void Patch_05(int aIdx, int aCnt, string aClass, List<string> aParams, ref string aLocation)
        {
            // Only lists longer than aCnt lose an entry; one call removes a single parameter.
            if (aParams.Count > aCnt)
            {
                aParams.RemoveAt(aIdx);
                CreateLocation(aClass, aParams, out aLocation);
            }
        }

        // перемещение позиции примечания о клепке
        private static void Patch_06(int aOldIdx, int aNewIdx, string aClass, List<string> aParams, ref string aLocation)
        {
            // Needs more than aOldIdx parameters; values other than the two riveting notes are
            // left where they are.
            string rivetingNote = aParams[aOldIdx];
            if (rivetingNote == "After riveting" || rivetingNote == "Before riveting")
            {
                aParams.RemoveAt(aOldIdx);
                // The insert uses indices after the removal; every caller moves the note to a
                // lower index, so that index is unaffected. Example (3 to 1): [a, b, c, After
                // riveting, d] becomes [a, After riveting, b, c, d].
                aParams.Insert(aNewIdx, rivetingNote);
                CreateLocation(aClass, aParams, out aLocation);
            }
        }

        // замена "1" на "Круглый", "2" - на "Квадратный"
        private static void Patch_07(int aIdx, string aClass, List<string> aParams, ref string aLocation)
        {
            if (aParams[aIdx] == "1")
            {
                aParams[aIdx] = "Круглый";
            }
            // Checked after the first rewrite; once "1" has become "Круглый" it no longer matches
            // "2".
            if (aParams[aIdx] == "2")
            {
                aParams[aIdx] = "Квадратный";
            }
            CreateLocation(aClass, aParams, out aLocation);
        }

        // Карабин: обработка перепутанных параметров
        private static void Patch_08(string aClass, List<string> aParams, ref string aLocation, bool IsShortLoc)
        {
            // Needs at least three parameters; only the exact value "Загнут" is expanded.
            if (aParams[2] == "Загнут")
            {
                aParams[2] = "Загнут по плоской грани";
            }
            if (IsShortLoc)
            {
                // The leading bend value is dropped only in the short view and only when there are
                // exactly 7 parameters.
                if (aParams.Count == 7)
                {
                    if (aParams[0] == "Загнут по плоской грани" || aParams[0] == "Загнут по цилиндру" || aParams[0] == "Загнут по шестиграннику" || aParams[0] == "Не загнут")
                    {
                        aParams.RemoveAt(0);
                    }
                }
            }
            CreateLocation(aClass, aParams, out aLocation);
        }

        // обработка перепутанных параметров 
        private static void Patch_09(int aCnt, string aClass, List<string> aParams, ref string aLocation)
        {
            // Acts only on lists of exactly aCnt parameters; other lengths are left as they are
            // and the location is not rebuilt.
            if (aParams.Count == aCnt)
            {
                aParams.RemoveAt(0);
                // After removing the first entry, index 4 holds what was at index 5.
                if (aParams[4] == "Not turned-in")
                {
                    aParams[4] = "Не загнут";
                }
                if (aParams[4] == "Turned-in")
                {
                    aParams[4] = "Загнут по плоской грани";
                }
                CreateLocation(aClass, aParams, out aLocation);
            }
        }

        // обработка анкеров: код и наличие выбираются в обратном порядке
        private static void Patch_10(int aIdx1, int aIdx2, int aCnt, string aPar1, string aPar2, string aClass, List<string> aParams, ref string aLocation)
        {
            // Needs at least two parameters. Example with idx 0, 0: [A, B, C] becomes [B, A, C]
            // and then [Нет, Без покрытия, B, A, C].
            if (aParams.Count < aCnt)
            {
                string firstParam = aParams[0];
                aParams[0] = aParams[1];
                aParams[1] = firstParam;
                aParams.Insert(aIdx2, aPar2);
                aParams.Insert(aIdx1, aPar1);
                CreateLocation(aClass, aParams, out aLocation);
            }
        }

        // вставка недостающих параметров в размещение
        private static void Patch_11(string aClass, List<string> aParams, ref string aLocation)
        {
            // Both values go in at index 2, so the second insertion pushes the first one to index
            // 3.
            if (aParams.Count == 6)
            {
                aParams.Insert(2, "Загнута");
                aParams.Insert(2, "ГОСТ 11871-88 (исп. 2)");
            }
            // Patch_04 runs for any length. After the two insertions above there are 8 parameters,
            // fewer than 9, so a note is inserted at 6 based on the material at 5.
            Patch_04(5, 6, 9, Patch_04_Table_1, aClass, aParams, ref aLocation);
        }

        // исправления размещения: устаревшие стандарты стали и коды материала
        private static void Patch_SteelStandards(string aClass, List<string> aParams, ref string aLocation, bool IsShortLoc)
        {
            // Потому что последние два размещения остаются во всех рассматриваемых классах
            int iMaterial = aParams.Count - 2;
            // вхождение материалов относится к последним двум позициям (материал + примечание)
            int iStartIndex = aParams.Count - 4;
            // Both indices are positive only with five or more parameters. Example: with 8
            // parameters, iStartIndex = 4 and iMaterial = 6.
            if (iMaterial > 0 && iStartIndex > 0)
            {
                // Each rule needs both the steel text and its code to match. The rules are checked
                // in order, and a rewritten pair does not match a later rule.
                if (aParams[iStartIndex] == "Сталь 35Х ГОСТ 4543-71" && aParams[iMaterial] == "05")
                    aParams[iStartIndex] = "Сталь 35 ГОСТ 1050-88";
                if (aParams[iStartIndex] == "Ст3кп ГОСТ 380-94" && aParams[iMaterial] == "4")
                {
                    aParams[iStartIndex] = "Ст3кп ГОСТ 380-2005";
                    aParams[iMaterial] = "02";
                }
                if (aParams[iStartIndex] == "Ст3сп ГОСТ 380-94" && aParams[iMaterial] == "4")
                {
                    aParams[iStartIndex] = "Ст3сп ГОСТ 380-2005";
                    aParams[iMaterial] = "02";
                }
                // The text stays the same here; only the code changes from "4" to "04".
                if (aParams[iStartIndex] == "Сталь 20 ГОСТ 1050-88" && aParams[iMaterial] == "4")
                {
                    aParams[iStartIndex] = "Сталь 20 ГОСТ 1050-88";
                    aParams[iMaterial] = "04";
                }
                if (aParams[iStartIndex] == "Сталь 35 ГОСТ 1050-88" && aParams[iMaterial] == "8")
                {
                    aParams[iStartIndex] = "Сталь 35 ГОСТ 1050-88";
                    aParams[iMaterial] = "05";
                }
            }
            // Rebuilds even when no rule matched, which also applies the "PART:" prefix.
            CreateLocation(aClass, aParams, out aLocation);
        }

        // Замена неверного имени материала в документах А5, Формат А4, Формат А3
        private static bool UpdateMaterialNameText(ref string aLocation)
        {
            bool result = true;
            int max = C_Material_Names_TableText.Length;
            for (int i = 0; i < max; i++)
            {
                // A match at position 0 is not counted, and only the first matching row is
                // applied.
                if (aLocation.IndexOf(C_Material_Names_TableText[i][0]) > 0)
                {
                    // Replace changes every occurrence of the row's text, including inside longer
                    // parameters.
                    aLocation = aLocation.Replace(C_Material_Names_TableText[i][0], C_Material_Names_TableText[i][1]);
                    break;
                }
            }
            return result;
        }

        // Замена неверного имени материала в параметрах размещения
        private static bool UpdateMaterialName(ref string aLocation)
        {
            // Unlike CreateLocation, this keeps the original prefix when rebuilding. Parameters
            // are only replaced on exact matches, while a row is selected by a substring test on
            // the whole string.
            bool result = false;
            var locParams = new List<string>();
            int i = aLocation.IndexOf("[");
            GetLocParams(aLocation, i, locParams);
            string prefix = string.Empty;
            string pclass = string.Empty;
            // A string with neither prefix keeps an empty prefix and class, so the rebuilt string
            // has neither.
            if (aLocation.IndexOf(cPart) > -1)
            {
                pclass = aLocation.Substring(5, i - 5);
                prefix = cPart;
            }
            else if (aLocation.IndexOf(cShortLoc) > -1)
            {
                pclass = aLocation.Substring(9, i - 9);
                prefix = cShortLoc;
            }
            int max = C_Material_Names_TableParams.Length;
            for (int j = 0; j < max; j++)
            {
                // Every row is checked, and each test runs on the string as rebuilt by earlier
                // rows. A substring match sets result even if no parameter equals the old text
                // exactly.
                if (aLocation.IndexOf(C_Material_Names_TableParams[j][0]) > 0)
                {
                    result = true;
                    int paramCount = locParams.Count;
                    for (int paramIndex = 0; paramIndex < paramCount; paramIndex++)
                    {
                        if (locParams[paramIndex] == C_Material_Names_TableParams[j][0])
                        {
                            // Example with row (X, Y): "PART:C[a;X;b]" becomes "PART:C[a;Y;b]"; a
                            // parameter "aX" would stay as it is.
                            locParams[paramIndex] = C_Material_Names_TableParams[j][1];
                        }
                    }
                    string s = string.Empty;
                    for (int k = 0; k < paramCount - 1; k++)
                    {
                        s = s + locParams[k] + ";";
                    }
                    // The rebuilt string is written back with its own prefix and class name,
                    // rather than "PART:" as CreateLocation writes.
                    aLocation = prefix + pclass + "[" + s + locParams[paramCount - 1] + "]";
                }
            }
            return result;
        }

        #endregion

        #endregion


        #endregion
    }
}
