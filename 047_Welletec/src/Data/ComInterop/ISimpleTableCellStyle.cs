/*
 * A COM-visible dual interface for a named cell style belonging to a table. The name and the
 * owning table are read-only. Background, foreground, font size, font weight and font style can
 * all be set. Colours, weight and style travel as strings, while font size is an int.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Welletec.Data.ComInterop
{
    [
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual),
        Guid("452DE249-10F3-42CE-9A79-6A4387A2E64E"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
    ]
    public interface ISimpleTableCellStyle
    {
        [DispId(1)]
        string Name
        {
            get;
        }

        [DispId(2)]
        string Background
        {
            get; set;
        }

        [DispId(3)]
        string Foreground
        {
            get; set;
        }

        [DispId(4)]
        int FontSize
        {
            get; set;
        }

        [DispId(5)]
        string FontWeight
        {
            get; set;
        }

        [DispId(6)]
        string FontStyle
        {
            get; set;
        }

        [DispId(7)]
        ISimpleTable Table
        {
            get;
        }
    }
}
