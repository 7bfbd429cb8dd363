/*
 * Registers AutoMapper maps from Polynom API interfaces to the web API's data classes for
 * favorites groups and items, files, formulas, contracts and licenses. Each private method covers
 * one area and mostly uses the CreateDefaultMap helper, then tunes single destination members.
 * Members marked Ignore get no value from the mapper and keep whatever the destination object
 * already holds, which is their default on a newly built object. A few members are computed from
 * the source instead of matched by name.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Calculation;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Data.Settings;
using AutoMapper;
using License = Welletec.Polynom.Web.Api.Data.Settings.License;
using Applicability = Welletec.Polynom.Web.Api.Data.Interfaces.Base.Applicability;
using File = Welletec.Polynom.Web.Api.Data.Classification.File;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    public partial class AutoMappingProfile: AutoMapper.Profile
    {
        private void FavotitesGroupMapping()
        {
            // Description comes from the GetDescription extension rather than a same-named member.
            // HasObjects is derived from the Favorites collection. Count, IconColor, Path, IsEntry
            // and IconCode are ignored.
            CreateDefaultMap<IFavoritesGroup, FavoritesGroup>().ForMember(dest => dest.Description, delegate (IMemberConfigurationExpression<IFavoritesGroup, FavoritesGroup, string> opt)
            {
                opt.MapFrom(src => src.GetDescription());
            }).ForMember(dest => dest.Count, delegate (IMemberConfigurationExpression<IFavoritesGroup, FavoritesGroup, int> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.HasObjects, delegate (IMemberConfigurationExpression<IFavoritesGroup, FavoritesGroup, bool> opt)
            {
                // Any stops at the first element, so a group with 0 favorites maps to false and a
                // group with 3 maps to true. Count is ignored, so HasObjects is the only content
                // signal this map sets.
                opt.MapFrom(src => src.Favorites.Any());
            }).ForMember(dest => dest.IconColor, delegate (IMemberConfigurationExpression<IFavoritesGroup, FavoritesGroup, int> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.Path, delegate (IMemberConfigurationExpression<IFavoritesGroup, FavoritesGroup, List<NamedObject>> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.IsEntry, delegate (IMemberConfigurationExpression<IFavoritesGroup, FavoritesGroup, bool?> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.IconCode, delegate (IMemberConfigurationExpression<IFavoritesGroup, FavoritesGroup, int> opt)
            {
                opt.Ignore();
            });
            // Registers two more maps for the same IFavoritesGroup source through the shared
            // helpers, alongside the FavoritesGroup map above.
            CreateIdentifiableObjectMap<IFavoritesGroup>();
            CreateNamedObjectMap<IFavoritesGroup>();
        }

        private void FavoritesItemMapping()
        {
            // Any IAbleToBeFavorite source maps to a FavoritesItem by member name. Path,
            // OwnerGroup, IconCode, Applicability and IconColor have no source here and are left
            // unset by the mapper.
            CreateDefaultMap<IAbleToBeFavorite, FavoritesItem>().ForMember(dest => dest.Path, delegate (IMemberConfigurationExpression<IAbleToBeFavorite, FavoritesItem, List<NamedObject>> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.OwnerGroup, delegate (IMemberConfigurationExpression<IAbleToBeFavorite, FavoritesItem, IdentifiableObject> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.IconCode, delegate (IMemberConfigurationExpression<IAbleToBeFavorite, FavoritesItem, int> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.Applicability, delegate (IMemberConfigurationExpression<IAbleToBeFavorite, FavoritesItem, Applicability> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.IconColor, delegate (IMemberConfigurationExpression<IAbleToBeFavorite, FavoritesItem, int> opt)
            {
                opt.Ignore();
            });
        }

        private void FileMapping()
        {
            // Extension is ignored, so the mapper does not derive it from the file's name.
            CreateDefaultMap<IFile, File>().ForMember(dest => dest.Extension, delegate (IMemberConfigurationExpression<IFile, File, string> opt)
            {
                opt.Ignore();
            });
            // Plain AutoMapper convention mapping with no member overrides, so FileContentInfo
            // gets only the members whose names match IFile.
            base.CreateMap<IFile, FileContentInfo>();
            CreateIdentifiableObjectMap<IFile>();
            CreateNamedObjectMap<IFile>();
            // The same IFile source can also become a SearchResultItem. Icon, applicability and
            // path members are ignored as in the other item maps.
            CreateDefaultMap<IFile, SearchResultItem>().ForMember(dest => dest.IconColor, delegate (IMemberConfigurationExpression<IFile, SearchResultItem, int> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.IconCode, delegate (IMemberConfigurationExpression<IFile, SearchResultItem, int> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.Applicability, delegate (IMemberConfigurationExpression<IFile, SearchResultItem, Applicability> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.Path, delegate (IMemberConfigurationExpression<IFile, SearchResultItem, List<NamedObject>> opt)
            {
                opt.Ignore();
            });
        }

        private void FormulaMapping()
        {
            // A Formula is mapped only by matching member names, with no overrides.
            CreateDefaultMap<IFormula, Formula>();
            // FormulaAppointer and Position are not taken from the source, so an AppointedFormula
            // from this map has neither set by the mapper.
            CreateDefaultMap<IAppointedFormula, AppointedFormula>().ForMember(dest => dest.FormulaAppointer, delegate (IMemberConfigurationExpression<IAppointedFormula, AppointedFormula, ClassifiableObject> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.Position, delegate (IMemberConfigurationExpression<IAppointedFormula, AppointedFormula, int> opt)
            {
                opt.Ignore();
            });
            // Name is filled from DisplayName, not from a source member called Name. Type and
            // OwnerContract are ignored.
            CreateDefaultMap<IFormulaTargetQualifier, FormulaTargetQualifier>().ForMember(dest => dest.Name, delegate (IMemberConfigurationExpression<IFormulaTargetQualifier, FormulaTargetQualifier, string> opt)
            {
                opt.MapFrom(src => src.DisplayName);
            }).ForMember(dest => dest.Type, delegate (IMemberConfigurationExpression<IFormulaTargetQualifier, FormulaTargetQualifier, PropertyDataType> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.OwnerContract, delegate (IMemberConfigurationExpression<IFormulaTargetQualifier, FormulaTargetQualifier, Contract> opt)
            {
                opt.Ignore();
            });
            // An IContract becomes the header of a ContractAppointedFormulas. Its
            // AppointedFormulas and NestedItems lists are ignored, so the mapper does not fill
            // them from the contract.
            CreateDefaultMap<IContract, ContractAppointedFormulas>().ForMember(dest => dest.IsSystemObject, delegate (IMemberConfigurationExpression<IContract, ContractAppointedFormulas, bool?> opt)
            {
                // IsSystemObject is true only for built-in (permanent) storage; every other storage type gives
                // false, never null, despite the nullable target.
                opt.MapFrom(src => src.StorageType == ObjectStorageType.Permanent);
            }).ForMember(dest => dest.AppointedFormulas, delegate (IMemberConfigurationExpression<IContract, ContractAppointedFormulas, List<AppointedFormula>> opt)
            {
                opt.Ignore();
            }).ForMember(dest => dest.NestedItems, delegate (IMemberConfigurationExpression<IContract, ContractAppointedFormulas, List<NestedItem>> opt)
            {
                opt.Ignore();
            });
        }

        private void LicenseMapping()
        {
            // License is mapped by matching member names only, with no overrides.
            CreateDefaultMap<ILicense, License>();
        }
    }
}
