using AutoMapper;
using Welletec.Polynom.Api;
using Sec = Welletec.Polynom.Web.Api.Data.Models.Security;
using Sso = Welletec.Polynom.Web.Api.Data.Models.Sso;
using WebSecurity = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using WebEnums = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// Users, roles, positions, rights, licences and the external authorization, mapped from the API objects.
    /// </summary>
    public partial class AutoMappingProfile
    {
        partial void SecurityModelMaps()
        {
            CreateMap<IUser, Sec.User>().ConvertUsing((s, _) => ToUser(s));
            CreateMap<IUser, Sec.UserBaseInfo>().ConvertUsing((s, _) => new Sec.UserBaseInfo
            {
                ObjectId = s.ObjectId, TypeId = SecurityTypeOf(s), Id = s.Id.ToString(), Name = s.FullName,
                FullName = s.FullName, Login = s.Login, IsAdministrator = s.IsAdministrator, HasPhoto = s.HasPhoto
            });
            CreateMap<IRole, Sec.Role>().ConvertUsing((s, _) => ToRole(s));
            CreateMap<IPosition, Sec.Position>().ConvertUsing((s, _) => ToPosition(s));
            CreateMap<IStructureRight, Sec.StructureRight>().ConvertUsing((s, _) => new Sec.StructureRight
            {
                ObjectId = s.ObjectId, TypeId = SecurityTypeOf(s), Read = s.Read, ReadWrite = s.ReadWrite,
                CreatingDeleting = s.CreatingDeleting, CanChangeRead = s.CanChangeRead, CanChangeReadWrite = s.CanChangeReadWrite,
                CanChangeCreatingDeleting = s.CanChangeCreatingDeleting,
                IsOverriddenByReferenceAdministratorRight = s.IsOverriddenByReferenceAdministratorRight
            });
            CreateMap<IGroupRight, Sec.GroupStructureRight>().ConvertUsing((s, _) => new Sec.GroupStructureRight
            {
                ObjectId = s.ObjectId, TypeId = SecurityTypeOf(s), Read = s.Read, ReadWrite = s.ReadWrite,
                CreatingDeleting = s.CreatingDeleting, CanChangeRead = s.CanChangeRead, CanChangeReadWrite = s.CanChangeReadWrite,
                CanChangeCreatingDeleting = s.CanChangeCreatingDeleting, IsOverridden = s.IsOverridden,
                IsOverriddenByReferenceAdministratorRight = s.IsOverriddenByReferenceAdministratorRight
            });
            CreateMap<IStructureConceptRight, Sec.ConceptStructureRight>().ConvertUsing((s, _) => new Sec.ConceptStructureRight
            {
                ObjectId = s.ObjectId, TypeId = SecurityTypeOf(s), Read = s.Read, ReadWrite = s.ReadWrite,
                CanChangeRead = s.CanChangeRead, CanChangeReadWrite = s.CanChangeReadWrite, IsOverridden = s.IsOverridden
            });
            CreateMap<ILicense, Data.Models.Settings.License>().ConvertUsing((s, _) => new Data.Models.Settings.License
            {
                ObjectId = s.ObjectId, TypeId = SecurityTypeOf(s),
                Name = s.Description ?? string.Empty,
                Description = s.Description ?? string.Empty,
                Info = s.Info ?? string.Empty,
                CanReleased = s.CanReleased
            });
            CreateMap<IExternalAuthorization, Sso.ExternalAuthorization>().ConvertUsing((s, _) => new Sso.ExternalAuthorization
            {
                ObjectId = s.ObjectId, TypeId = SecurityTypeOf(s), Usage = s.Usage, LastTimestamp = s.LastTimestamp,
                SyncProcessState = s.SyncProcessState, Url = s.Url
            });
            CreateMap<IRabbitMqConfiguration, Sso.RabbitMqConfiguration>().ConvertUsing((s, _) => s == null ? null! : new Sso.RabbitMqConfiguration
            {
                ObjectId = s.ObjectId, TypeId = SecurityTypeOf(s), Host = s.Host, Port = s.Port, Login = s.Login,
                Password = s.Password, QueueName = s.QueueName, VirtualHost = s.VirtualHost, UseSsl = s.UseSsl,
                SslConfiguration = ToSsl(s.SslConfiguration) ?? new Sso.SslConfiguration()
            });
            CreateMap<ISslConfiguration, Sso.SslConfiguration>().ConvertUsing((s, _) => ToSsl(s)!);
        }

        private static WebEnums.IdentifiableObjectType SecurityTypeOf(IApiEntity source) =>
            (WebEnums.IdentifiableObjectType)(int)source.ObjectType;

        private static Sec.User ToUser(IUser s) => new()
        {
            ObjectId = s.ObjectId, TypeId = SecurityTypeOf(s), Id = s.Id.ToString(), Name = s.FullName,
            FirstName = s.FirstName, Patronymic = s.Patronymic, LastName = s.LastName, IsAdministrator = s.IsAdministrator,
            Email = s.Email, FullName = s.FullName, Im = s.Im, Login = s.Login, Phone = s.Phone, HasPhoto = s.HasPhoto,
            AdditionalInfo = s.AdditionalInfo, Web = s.Web,
            Roles = s.Roles.Select(r => (WebSecurity.IRole)ToRole(r)).ToList(),
            Positions = s.Positions.Select(p => (WebSecurity.IPosition)ToPosition(p)).ToList()
        };

        private static Sec.Role ToRole(IRole s) => new()
        {
            ObjectId = s.ObjectId, TypeId = SecurityTypeOf(s), Id = s.Id.ToString(),
            Name = s.Name ?? string.Empty, Code = s.Code ?? string.Empty,
            Description = ((IAbleToHaveRtfDescription)s).Description?.ToPlainText() ?? string.Empty, WriteAccess = s.WriteAccess,
            IsSystemObject = Repository.Data.ApiStorage.IsSystemObject(s)
        };

        private static Sec.Position ToPosition(IPosition s) => new()
        {
            ObjectId = s.ObjectId, TypeId = SecurityTypeOf(s), Id = s.Id.ToString(), Name = s.Name,
            Code = s.Code ?? string.Empty, Description = ((IAbleToHaveRtfDescription)s).Description?.ToPlainText() ?? string.Empty,
            WriteAccess = s.WriteAccess
        };

        private static Sso.SslConfiguration? ToSsl(ISslConfiguration? s) => s == null ? null : new Sso.SslConfiguration
        {
            ObjectId = s.ObjectId, TypeId = SecurityTypeOf(s), CertificatePath = s.CertificatePath,
            CertificatePassphrase = s.CertificatePassphrase, ServerName = s.ServerName,
            IgnoreRemoteCertificateChainErrors = s.IgnoreRemoteCertificateChainErrors
        };
    }
}
