/*
 * Delegate for a callback that runs an SQL string and returns rows as object arrays.
 */
using System.Collections.Generic;

namespace Welletec.GARVANEX.Common
{
    public delegate List<object[]> GetDBData(string SQL);
}
