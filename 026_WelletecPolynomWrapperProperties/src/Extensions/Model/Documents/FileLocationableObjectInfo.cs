/*
 * Describes where a file can be shown in the classification tree. The path is built from the file,
 * its owning document and a group holding that document. The wrapped object must be an IFile, and
 * only files owned by a document get any location.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents
{
    internal class FileLocationableObjectInfo : LocationableObjectInfo
    {
        public FileLocationableObjectInfo(ILocateableApiObject locateableApiObject)
            : base(locateableApiObject)
        {
        }

        /// <summary>
        /// Casts on every access; an object that is not an IFile throws InvalidCastException here.
        /// </summary>
        internal IFile File => (IFile)LocateableApiObject;


        public override Location DefaultLocation 
        {
            get 
            {
                // The path runs from the file to its document to the document's OwnerGroup; a file
                // whose owner is not a document has no default location and gets null.
                if (File.FilesOwner is IDocument docOwner) {
                    return new Location(typeof(ClassificationTree), new ILocateableApiObject[] { File, docOwner, docOwner.OwnerGroup });
                }

                return null;
            }
        }

        public override IEnumerable<Type> GetLocationProducers()
        {
            return new Type[] { typeof(ClassificationTree) };
        }

        /// <summary>
        /// The locationProducer argument is not consulted, so every producer gets the same list.
        /// The list has one location per parent group of the document. For example, a document
        /// filed under two groups yields two paths that differ only in their last element.
        /// </summary>
        public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            var fileOwner = File.FilesOwner;

            if (fileOwner is IDocument doc) {

                var locations = new List<Location>();

                foreach (var parentNode in doc.ParentGroups) {

                    // A parent group that is not an ILocateableApiObject becomes a null last
                    // element through the as cast.
                    locations.Add(new Location(typeof(ClassificationTree), new ILocateableApiObject[] { File, doc, parentNode as ILocateableApiObject }));
                }

                return locations; 
            }

            // Owners that are not documents get an empty sequence, never null.
            return Array.Empty<Location>();
        }
    }
}
