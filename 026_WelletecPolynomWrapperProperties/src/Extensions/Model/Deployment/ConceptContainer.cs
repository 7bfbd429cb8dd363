/*
 * Holds a fixed set of GUID concept identifiers as read-only properties, and collects seven of
 * them into a set of special concepts. Every instance parses the same constant strings, so two
 * instances expose equal values but separate objects. Property initializers run before the
 * constructor body, so every identifier is already parsed when the constructor fills
 * SpecialConcepts. Callers read the identifiers by property and test membership in
 * SpecialConcepts.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment
{
    public class ConceptContainer
    {
        /// <summary>
        /// Each identifier is parsed from its constant string when the instance is built and cannot
        /// be reassigned afterwards, so any code comparing against these values can rely on them
        /// staying fixed for the object's lifetime.
        /// </summary>
        public Guid OwnId { get; } = Guid.Parse("6A92EDF2-FAC3-4CFB-846F-4BB94012211D");
        
        public Guid NameAndDescriptionId { get; } = Guid.Parse("E1117965-31C3-41D4-8B8F-3FAB7E010865");

        public Guid DocumentId { get; } = Guid.Parse("C3499B7B-04A8-4082-85D8-96097CC59957");

        public Guid FileId { get; } = Guid.Parse("F978BB78-2552-4F1F-85FA-17E39B148A80");

        public Guid ClassificationItemId { get; } = Guid.Parse("458BEF53-57DD-44F6-8553-3E6F8929CC31");

        public Guid ClassificationGroupId { get; } = Guid.Parse("A916CFF3-C4B8-4E39-964A-C695D2C418B1");

        public Guid CodeId { get; } = Guid.Parse("CF4DE0F7-6689-4F1B-8FFD-FC981FFBCA3B");

        public Guid ApplicabilityId { get; } = Guid.Parse("FE79A16B-1A25-4263-A5D1-DF16FAF717CC");        

        public Guid ViewpointId { get; } = Guid.Parse("16E3FA83-FB38-4280-9AD3-37E23D9944E2"); 

        public Guid MaterialsId { get; } = Guid.Parse("34132293-B9A3-4B86-9445-0F5836763D27"); 
        
        public Guid SortamentExemplarsId { get; } = Guid.Parse("D609426B-8A7B-4BBC-86EA-0F9EE1FB4C70"); 
        
        public Guid PartLibId { get; } = Guid.Parse("A54566F5-DC27-45A1-BDFB-7CA4F1B4F244"); 
        
        public Guid PartLibComponentLibId { get; } = Guid.Parse("9D28CA4A-AB6D-4000-93BC-5B27EED2341A"); 

        public Guid StandardPartClassesId { get; } = Guid.Parse("CD65B12A-021E-4364-8BA3-7229753B7068");

        public Guid DynamicValueElementFactoryTableRowId { get; } = Guid.Parse("1B2A6D84-3A91-4575-A710-150B667B7CF9");
        
        public Guid PartLibComponentId { get; } = Guid.Parse("DAB3A4D8-EC61-441A-8210-DEA0C0C85231");

        public Guid PartLibPartId { get; } = Guid.Parse("11FDFCDB-ADB8-41BE-BE76-5355C6F15927");
        
        public Guid PartLibElementId { get; } = Guid.Parse("F7C29ADF-7404-4F2D-A5D2-3F225F05954D");
        
        public Guid PartLibMassId { get; } = Guid.Parse("69E626B4-D43B-4C01-A866-A47C84FA2F30");

        public Guid PartLibMaterialId { get; } = Guid.Parse("4B4E5D33-3F00-48C9-A066-506468657C39");

        public Guid PartLibMethodId { get; } = Guid.Parse("420A408D-75E1-4CC3-93FA-5E7529063F98");

        public Guid PartLibPresentationId { get; } = Guid.Parse("C372FF3B-D4E3-4036-A94B-6BFBB92B2C53");

        public Guid PartLibCoatingId { get; } = Guid.Parse("B65C12A3-4C23-41A0-8075-BF963BB1CB45");

        public Guid PartLibComponentPresentationId { get; } = Guid.Parse("29F35857-179E-4BF5-B421-1842D9068E70");

        public Guid PartLibSpcSectionId { get; } = Guid.Parse("F853DFDA-2D54-433E-B05C-1F80FAA0612A");

        public Guid PartLibHotSpotsId { get; } = Guid.Parse("319E6483-C601-4F0F-8F7C-C7C599C67055");

        public Guid PartLibHotSpot1Id { get; } = Guid.Parse("85DD18C8-B108-4D88-9F5B-84824F05096C");

        public Guid PartLibHotSpot2Id { get; } = Guid.Parse("8183F298-C6FD-42DF-A802-C770F74357F0");

        public Guid PartLibHotSpot3Id { get; } = Guid.Parse("6A2C6C44-F54D-4416-96F8-26976DD755A5");

        public Guid ClassifierId { get; } = Guid.Parse("52D679D2-26C5-49EB-8C33-945DF4C86161");

        public Guid ManufacturersSuppliersId { get; } = Guid.Parse("0483822C-276A-4A41-B612-0B28A72BDD6A");

        public Guid ManufacturerId { get; } = Guid.Parse("F254E475-F272-4364-A2D2-0F5A54C2444D");

        public Guid ProductManufacturerSupplierId { get; } = Guid.Parse("877E4D2D-9512-4ED8-AD5C-AC53F652BD71");

        public Guid IntegrationId { get; } = Guid.Parse("AA5D875B-4F94-421C-9C2A-534D64AD97DF");

        public Guid LinkTo1CId { get; } = Guid.Parse("E4FA0388-8F53-4DC3-934A-7188CFD33E1D");

        public Guid QuantityId { get; } = Guid.Parse("B93D7684-C406-4AF0-9309-666943B2F178");
        public Guid LoodsmanId { get; } = Guid.Parse("BE2A6A62-521B-4961-8AE9-3020578B843A");
        
        public Guid ExternalObjectsId { get; } = Guid.Parse("089407F8-F1C5-4A29-8AD4-45C269F8573A");
        
        public Guid LoodsmanDocsId { get; } = Guid.Parse("615A429C-8E79-4D83-AE81-7CB712630A23");

        /// <summary>
        /// Only the property is read-only: the set itself stays mutable, so a caller can add or
        /// remove identifiers, and the change is visible only through this instance.
        /// </summary>
        public HashSet<Guid> SpecialConcepts { get; } = new HashSet<Guid>();

        /// <summary>
        /// Seeds SpecialConcepts with exactly seven of the identifiers; the rest stay outside the
        /// set. Because a HashSet ignores duplicates, adding an identifier that is already present
        /// leaves the count unchanged.
        /// </summary>
        public ConceptContainer()
        {
            SpecialConcepts.Add(OwnId);
            SpecialConcepts.Add(NameAndDescriptionId);
            SpecialConcepts.Add(ClassificationItemId);
            SpecialConcepts.Add(DocumentId);
            SpecialConcepts.Add(ViewpointId);
            SpecialConcepts.Add(FileId);
            SpecialConcepts.Add(ClassificationGroupId);
        }
    }
}
