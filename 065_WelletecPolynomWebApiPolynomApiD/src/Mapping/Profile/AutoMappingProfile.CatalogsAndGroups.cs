/*
 * Registers AutoMapper maps that turn Polynom API catalogs (ICatalog) and groups (IGroup) into the
 * web API's element, classification and search-result types. CatalogMapping and GroupMapping each
 * call the profile's Create…Map helpers and then adjust single destination members. Ignored
 * members such as Count, IconColor and Path keep their default values after mapping, and
 * AutoMapper's configuration validation does not ask for a source for them.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using System;
using AutoMapper;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Search;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
  /// <summary>
  /// Автомаппинг
  /// </summary>
  public partial class AutoMappingProfile : AutoMapper.Profile
  {
    private void CatalogMapping()
    {
      // Description is filled from the GetDescription extension rather than by name matching.
      CreateDefaultMap<ICatalog, ElementCatalog>()
        .ForMember(
          dest => dest.Description,
          opt => { opt.MapFrom(src => src.GetDescription()); })
        .ForMember(
          dest => dest.Count,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.IconColor,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Path,
          opt => opt.Ignore());

      // The identifiable and named maps need no member adjustments, so they use the helpers' setup
      // unchanged.
      CreateIdentifiableObjectMap<ICatalog>();

      CreateNamedObjectMap<ICatalog>();

      CreateClassifiableObjectMap<ICatalog>()
        .ForMember(
          dest => dest.IconColor,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Path,
          opt => opt.Ignore());

      // Applicability and Entity are ignored here as well as IconColor and Path, since the
      // classifiable map above ignores only the latter two.
      CreateClassificationObjectMap<ICatalog>()
        .ForMember(
          dest => dest.IconColor,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Path,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Applicability,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Entity,
          opt => opt.Ignore());
    }

    private void GroupMapping()
    {
      // Unlike the catalog element map, HasObjects and Applicability are also ignored, and
      // IsAllPartSizesTab is set to false for every group.
      CreateDefaultMap<IGroup, ElementGroup>()
        .ForMember(
          dest => dest.Description,
          opt => { opt.MapFrom(src => src.GetDescription()); })
        .ForMember(
          dest => dest.Count,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.HasObjects,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.IconColor,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Applicability,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Path,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.IsAllPartSizesTab,
          opt => opt.MapFrom(src => false)); // the client API holds no part library (no all-part-sizes tabs)

      CreateIdentifiableObjectMap<IGroup>();

      CreateNamedObjectMap<IGroup>();

      CreateClassifiableObjectMap<IGroup>()
        .ForMember(
          dest => dest.IconColor,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Path,
          opt => opt.Ignore());

      CreateClassificationObjectMap<IGroup>()
        .ForMember(
          dest => dest.IconColor,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Path,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Applicability,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Entity,
          opt => opt.Ignore());

      // Groups can also be mapped into search results, where only IconColor, Applicability and
      // Path are ignored.
      CreateDefaultMap<IGroup, SearchResultItem>()
        .ForMember(
          dest => dest.IconColor,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Applicability,
          opt => opt.Ignore())
        .ForMember(
          dest => dest.Path,
          opt => opt.Ignore());
    }
  }
}
