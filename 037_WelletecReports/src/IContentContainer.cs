/*
 * A content holder that exposes its Size and a Changed event.
 */
using System;

namespace Welletec.Reports
{
    public interface IContentContainer
    {
        event EventHandler Changed;
        Size Size { get; }
    }
}
