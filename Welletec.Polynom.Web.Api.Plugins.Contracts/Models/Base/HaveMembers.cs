using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

// The default classes that the base interfaces name for JSON (JsonDerivedType).

public class CanBeSystemObject : ICanBeSystemObject { public bool IsSystemObject { get; set; } }

public class HaveAbsoluteCode : IHaveAbsoluteCode { public string AbsoluteCode { get; set; } }

public class HaveAccessRight : IHaveAccessRight { public AccessRights AccessRight { get; set; } }

public class HaveApplicability : IHaveApplicability { public Applicability Applicability { get; set; } }

public class HaveClassId : IHaveClassId { public string ClassId { get; set; } }

public class HaveCode : IHaveCode { public string Code { get; set; } }

public class HaveDescription : IHaveDescription { public string Description { get; set; } }

public class HaveExternalId : IHaveExternalId { public string ExternalId { get; set; } }

public class HaveIcon : IHaveIcon
{
    public int IconCode { get; set; }
    public int? IconColor { get; set; }
}

public class HaveId : IHaveId { public string Id { get; set; } }

public class HaveName : IHaveName { public string Name { get; set; } }

public class HaveWriteAccess : IHaveWriteAccess { public bool WriteAccess { get; set; } }

public class LocateableObject : IdentifiableObject, ILocateableObject
{
    public string Location { get; set; }
    public Applicability Applicability { get; set; }
}

public class SerialNumbers : ISerialNumbers
{
    public int GroupNumber { get; set; }
    public int CatalogNumber { get; set; }
    public int ReferenceNumber { get; set; }
    public int VaultNumber { get; set; }
}

public class SerialNumberOwner : ISerialNumberOwner
{
    public ISerialNumbers SerialNumbers { get; set; } = new SerialNumbers();
}

public class CompoundObjectIdentifier : ICompoundObjectIdentifier
{
    public string AbsoluteCode { get; set; }
    public IIdentifiableObject Identifier { get; set; }
}
