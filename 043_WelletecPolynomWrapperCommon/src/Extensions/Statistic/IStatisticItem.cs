/*
 * One statistic entry, identified by a code, that keeps a count, a message and collected objects,
 * belongs to a custom statistic and can be stored.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Statistic;

public interface IStatisticItem: IStoreable
{
    int Code { get; }

    int Count { get; set; }

    string Message { get; set; }

    CustomStatistic Statistic { get; }
    bool Used { get; }

    IList<object> Objects { get; } 

    bool NotEmpty { get; }
    void AddRange(IEnumerable<object> range);
    string ToString();
}
