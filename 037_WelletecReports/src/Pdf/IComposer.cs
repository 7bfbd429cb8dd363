/*
 * Writes its content into a container from Welletec.Pdf.
 */
using Welletec.Pdf;

namespace Welletec.Reports.Pdf
{
    internal interface IComposer
    {
        void ComposeTo(IContainer container);
    }
}
