using System.Linq;
using WrapperTableColumn = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ITableColumn;
using WrapperTableSettings = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.ITableSettingsBase;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The server's forms of table settings and columns: the wrappers add, remove and move column definitions
    /// (a qualifier's definition is the one showing it), make a user's settings as the item's role of that user,
    /// and filter a column by one of its unique cell values.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(ITableSettings apiObject)
        {
            public ITableColumnDefinition CreateTableColumnDefinition(IPropertyQualifier propertyQualifier) =>
                apiObject.CallWrapper<ITableColumnDefinition>("AddTableColumnDefinition", propertyQualifier);

            public void DeleteTableColumnDefinition(ITableColumnDefinition tableColumnDefinition) =>
                apiObject.CallWrapper<object>("RemoveTableColumnDefinition", tableColumnDefinition);

            public void DeleteTableColumnDefinition(IPropertyQualifier propertyQualifier)
            {
                var settings = apiObject.GetWrapper<WrapperTableSettings>()!;
                settings.RemoveTableColumnDefinition(settings.TableColumnDefinitions.First(d => Equals(d.PropertyQualifier, propertyQualifier.GetWrapper<object>())));
            }

            public void SetColumnPosition(ITableColumnDefinition tableColumnDefinition, int newPosition) =>
                apiObject.CallWrapper<object>("MoveTableColumnDefinition", tableColumnDefinition, newPosition);

            public void SetColumnPosition(IPropertyQualifier propertyQualifier, int newPosition)
            {
                var settings = apiObject.GetWrapper<WrapperTableSettings>()!;
                settings.MoveTableColumnDefinition(settings.TableColumnDefinitions.First(d => Equals(d.PropertyQualifier, propertyQualifier.GetWrapper<object>())), newPosition);
            }
        }

        extension(IStructureItemWithTableSettings apiObject)
        {
            public IUserTableSettings CreateTableSettingsForUser(IUser user) => apiObject.CallWrapper<IUserTableSettings>("EnsureRoleUser", user);
        }

        extension(ITableColumn apiObject)
        {
            /// <summary>
            /// The wrappers' columns filter by a cell value only and hold no filter text: none is read (setting one
            /// stays refused).
            /// </summary>
            public string Filter => null!;

            public IPropertyValue FilterValue
            {
                get => apiObject.ToApiObject<IPropertyValue>(apiObject.GetWrapper<WrapperTableColumn>()!.FilterCellValue?.PropertyValue);
                set
                {
                    var column = apiObject.GetWrapper<WrapperTableColumn>()!;
                    column.FilterCellValue = value == null ? null : column.UniqueCellValues.FirstOrDefault(v => Equals(v.PropertyValue, value.GetWrapper<object>()));
                }
            }
        }
    }
}
