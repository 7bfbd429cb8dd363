/*
 * Describes one request for installed-product data: the triggering event, its source, whether it
 * is immediate, and a TaskCompletionSource through which a waiting caller receives the
 * INSTALLED_PRODUCTS result. Status and the start and completion times are settable by whatever
 * processes the request.
 */
using Welletec.GARVANEX.Grpc;
using System;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.DCTX;

public class GetInstallRequest
{
    public Guid RequestId { get; } = Guid.NewGuid();
    public EVENT Event { get; }
    public string Source { get; }
    public bool IsImmediate { get; }
    public TaskCompletionSource<INSTALLED_PRODUCTS> TCS { get; }
    public RequestStatus Status { get; set; }
    public DateTime CreatedTime { get; } = DateTime.Now;

    public DateTime? StartedTime { get; set; }

    public DateTime? CompletedTime { get; set; }

    public GetInstallRequest(EVENT ev, string source, bool isImmediate = false)
    {
        Event = ev;
        Source = source;
        IsImmediate = isImmediate;
        TCS = new TaskCompletionSource<INSTALLED_PRODUCTS>();
    }

    public override string ToString()
    {
        // Times use the local clock as HH:mm:ss, and a request that has not started shows a blank
        // start time.
        return $"{Source} created {CreatedTime.ToString("HH:mm:ss")} started {(StartedTime is null ? "" : ((DateTime)StartedTime).ToString("HH:mm:ss"))} immediate {IsImmediate} status {Status}";
    }
}
