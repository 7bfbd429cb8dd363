/*
 * A COM-visible dual interface for an ordered list of ISimpleObject children, addressed by index
 * or by id. A child can be created from an id and a class name, or passed in as an existing
 * instance. Either kind goes at the end or at a given index. The whole list can be serialized, or
 * filled from serialized data.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("474F73DE-9BAA-44DC-A870-4D6981867BCE"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleObjectCollection
    {
        [DispId(1)]
        int Count
        {
            get;
        }

        [DispId(101)]
        ISimpleObject this[int index]
        {
            get;
        }

        [DispId(102)]
        ISimpleObject this[string id]
        {
            get;
        }

        [DispId(103)]
        ISimpleObject Add(
            string id, string className);

        [DispId(104)]
        ISimpleObject Add(
            ISimpleObject obj);

        [DispId(105)]
        void Clear();

        [DispId(106)]
        bool Contains(string id);

        [DispId(107)]
        bool Contains(ISimpleObject obj);

        /// <summary>
        /// As with ISimpleObject.Deserialize, data arrives as a VARIANT whose runtime type depends
        /// on the caller.
        /// </summary>
        [DispId(108)]
        void Deserialize(
            [In, MarshalAs(UnmanagedType.Struct)]
            object data);

        /// <summary>
        /// Find returns a plain array, which COM marshals as a SAFEARRAY of the objects matching
        /// the filter string.
        /// </summary>
        [DispId(109)]
        ISimpleObject[] Find(string filter);

        [DispId(110)]
        ISimpleObject Insert(
            int index, string id, string className);

        [DispId(111)]
        ISimpleObject Insert(
            int index, ISimpleObject obj);

        [DispId(112)]
        bool Remove(ISimpleObject obj);

        [DispId(113)]
        bool Remove(string id);

        [DispId(114)]
        object Serialize(SerializationFormat format);
    }
}
