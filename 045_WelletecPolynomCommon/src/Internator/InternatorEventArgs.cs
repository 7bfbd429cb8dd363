/*
 * Event arguments that carry one soft-reference internator item through a read-only property set
 * in the constructor.
 */
using System;

namespace Welletec.Polynom.Common.Internator
{
    public class InternatorEventArgs<TObj, TData> : EventArgs where TObj : class
    {
        public InternatorEventArgs(SoftReferenceInternatorItem<TObj, TData> softReference)
        {
            SoftReference = softReference;
        }
        public SoftReferenceInternatorItem<TObj, TData> SoftReference { get; }
    }
}
