/*
 * Rebuilds a part-library location string so that listed parameter names lose one trailing space,
 * and reports whether anything changed. The parameters come from GetLocParams, the prefix (cPart
 * or cShortLoc) and the part name are kept, and the string is reassembled as prefix, name, then
 * the parameters joined by semicolons in brackets.
 */
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Api.Clients
{
    public static partial class RepairPartlibLocation
    {
        private static bool RepairTrailingSpaces(ref string aLocation)
        {
            List<string> lParams = new List<string>();
            string oldLoc = aLocation;
            int allParamsPos = aLocation.IndexOf("[");
            GetLocParams(aLocation, allParamsPos, lParams);
            string partName = string.Empty;
            string problemStr = string.Empty;
            // cPart is checked first. If neither prefix occurs, the prefix and part name stay
            // empty and the rebuilt string starts at the bracket.
            if (aLocation.IndexOf(cPart) > -1)
            {
                // The part name runs from the end of the prefix up to the first "[", so the prefix
                // is taken to start the string.
                partName = aLocation.Substring(cPart.Length, allParamsPos - cPart.Length);
                problemStr = cPart;
            }
            else if (aLocation.IndexOf(cShortLoc) > -1)
            {
                partName = aLocation.Substring(cShortLoc.Length, allParamsPos - cShortLoc.Length);
                problemStr = cShortLoc;
            }

            for (int i = 0; i <= lParams.Count - 1; i++)
            {
                string paramName = lParams[i];
                // Only one trailing space is removed, and only when the trimmed name is listed in
                // TrailingSpaceParameterNames; other names keep their space.
                if (paramName[paramName.Length - 1] == ' ')
                {
                    string paramNameNoEnd = paramName.Remove(paramName.Length - 1);
                    if (TrailingSpaceParameterNames.Contains(paramNameNoEnd))
                        lParams[i] = paramNameNoEnd;
                }
            }
            string allPar = string.Empty;
            // Every parameter except the last gets a ";" here. The last one is appended on its own
            // below, so the list has no trailing separator.
            for (int i = 0; i <= lParams.Count - 2; i++)
                allPar += lParams[i] + ";";
            aLocation = problemStr + partName + "[" + allPar + lParams[lParams.Count - 1] + "]";
            // Returns true only when the rebuilt text differs from the input.
            return oldLoc != aLocation;
        }
    }
}
