/*
 * A COM-visible dual interface for a tree-shaped object. Each object has an id, a class string,
 * named attributes, child objects and an owner link. It can also be turned into, and filled from,
 * a serialized form chosen by SerializationFormat.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("09FCC211-905D-43FC-9AA6-ABF830D33ECB"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleObject
    {
        [DispId(1)]
        ISimpleObjectAttributeCollection Attributes
        {
            get;
        }

        [DispId(2)]
        string Class
        {
            get;
        }

        [DispId(3)]
        string Id
        {
            get;
        }

        [DispId(4)]
        ISimpleObjectCollection Objects
        {
            get;
        }

        [DispId(5)]
        ISimpleObject Owner
        {
            get;
        }

        /// <summary>
        /// MarshalAs Struct makes COM pass data as a VARIANT, so the runtime type of the argument
        /// depends on the caller.
        /// </summary>
        [DispId(101)]
        void Deserialize(
            [In, MarshalAs(UnmanagedType.Struct)]
            object data);

        [DispId(102)]
        object Serialize(SerializationFormat format);
    }
}
