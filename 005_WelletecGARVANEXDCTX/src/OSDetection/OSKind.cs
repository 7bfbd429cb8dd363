/*
 * OS kinds numbered by declaration order, from unknown as 0 upward.
 */
namespace Welletec.GARVANEX.DCTX.OSDetection;

public enum OSKind
{
    unknown,
    debian,
    fedora,
    altlinux,
    windows,
    other,
    redhat,
    redOS,
    Empty
}
