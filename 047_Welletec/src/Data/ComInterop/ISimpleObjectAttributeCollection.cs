/*
 * A COM-visible dual interface for the attributes of an ISimpleObject. Attributes can be reached
 * by position or by name, and the collection supports add, clear, membership checks and removal by
 * name.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("3C18C082-D588-4D98-B29D-AE17B5A8CF9B"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleObjectAttributeCollection
    {
        /// <summary>
        /// DispIds are what late-bound COM callers bind to, so renumbering any member here breaks
        /// scripts already written against them.
        /// </summary>
        [DispId(1)]
        int Count
        {
            get;
        }

        [DispId(101)]
        ISimpleObjectAttribute this[int index]
        {
            get;
        }

        [DispId(102)]
        ISimpleObjectAttribute this[string name]
        {
            get;
        }

        [DispId(103)]
        ISimpleObjectAttribute Add(
            string name,
            string value);

        [DispId(104)]
        void Clear();

        [DispId(105)]
        bool Contains(string name);

        [DispId(106)]
        bool Contains(ISimpleObjectAttribute attr);

        [DispId(107)]
        bool Remove(string name);
    }
}
