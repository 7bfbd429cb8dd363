/*
 * Stored record behind IStorage, holding its settable options: three CanDoEnum switches, a
 * recalculation flag and two strings, with the id from the base interface. The creation date and
 * version, which are read-only on IStorage, are not part of this record.
 */
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Storage
{
    public interface IStorageData : IAbleToHaveIdData
    {
        CanDoEnum CanCreateClassificationItemDuplicate
        {
            get;
            set;
        }

        CanDoEnum CanCreatePropertyDefinitionDuplicate
        {
            get;
            set;
        }

        CanDoEnum DoAutoCreatePart
        {
            get;
            set;
        }

        bool DoRecalculateDoubleAfterMeasureUnitChanged
        {
            get;
            set;
        }

        string ElementFactoryConnectionSettings
        {
            get;
            set;
        }

        string ProductModelLibrary
        {
            get;
            set;
        }
    }
}
