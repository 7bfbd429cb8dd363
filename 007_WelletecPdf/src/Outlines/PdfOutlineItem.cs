/*
 * Represents one outline node: the bookmark it shows, its own and its parent's object numbers, its
 * children's object numbers, and previous and next sibling numbers that can be set after
 * construction.
 */
using System.Collections.Generic;

namespace Welletec.Pdf.Outlines;

internal class PdfOutlineItem
{
    internal PdfOutlineItem(int objectNumber, PdfBookmark bookmark, int parentObjectNumber)
    {
        ObjectNumber = objectNumber;
        Bookmark = bookmark;
        ParentObjectNumber = parentObjectNumber;
        ChildObjectNumbers = [];
    }

    internal int ObjectNumber { get; }

    internal PdfBookmark Bookmark { get; }

    internal int ParentObjectNumber { get; }

    internal List<int> ChildObjectNumbers { get; }

    internal int PreviousObjectNumber { get; set; }

    internal int NextObjectNumber { get; set; }
}
