using Welletec.Polynom.Api.DataContract.Properties;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Exceptions;
using Welletec.Polynom.Api.Service.Common.Repositories;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Special;
using Welletec.Polynom.Api.Service.Interfaces;
using Welletec.Polynom.Api.Service.Metadata;
using Welletec.Polynom.Api.Service.Resources;
using Welletec.Polynom.Api.Service.Staff;
using Welletec.Polynom.Engine.Base.ORM.Cache;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.DataLayer.ConnectionStaff;
using Welletec.Polynom.Engine.DataLayer.DbSessions;
using Welletec.Polynom.Engine.DataLayer.SqlExecutor;
using Welletec.Polynom.Engine.ORM;
using Welletec.Polynom.Engine.ORM.MetadataImpl;
using Welletec.Polynom.Engine.RemotingService;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools.Core.Helpers;
using Welletec.Polynom.TypeLoader;
using Welletec.Polynom.Wrapper;
using Welletec.Polynom.Wrapper.Common.Metamodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Search;
using Welletec.Polynom.Wrapper.EventLogRecords;
using Welletec.Polynom.Wrapper.EventLogRecords.Enums;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions;
using Welletec.Polynom.Wrapper.EventLogRecords.Interfaces;
using Welletec.Polynom.Wrapper.Extensions.Classes;
using Welletec.Polynom.Wrapper.FullMdm.Builders;
using Welletec.Polynom.Wrapper.FullMdm.Classes;
using Welletec.Polynom.Wrapper.FullMdm.Extensions;
using Welletec.Polynom.Wrapper.FullMdm.Model;
using Welletec.Polynom.Wrapper.FullMdm.Model.Entities;
using Welletec.Polynom.Wrapper.FullMdm.Model.Transactions;
using Welletec.Polynom.Wrapper.FullMdm.Operation;
using Welletec.Polynom.Wrapper.FullMdm.Transactions.Interfaces;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Measurements.Classes;
using Welletec.Polynom.Wrapper.Measurements.Classes.OdmfComputations.Values;
using Welletec.Polynom.Wrapper.Measurements.Extensions;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Classes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseDefinitions.Interfaces.Archive;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.MatrixRow.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.MatrixRow.MultyDimensional;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.MatrixRow.SingleDimensional;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Multi;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Struct;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Tables.Authorization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Tables.Bitmap;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Tables.InstanceCollection;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Tables.Odmf;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Tables.Reminder;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Tables.Special;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Tables.ThumbnailImage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Types;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ModelChanging.Events;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Items;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Services.FileStorage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Services.ModelLoad;
using Welletec.Polynom.Wrapper.Properties.Extensions.Services.Transactions.Tasks;
using Welletec.Polynom.Wrapper.Properties.Extensions.Services.Transactions.Tasks.Classes;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.AuthModificator;
using Welletec.Polynom.Wrapper.Security.Cryptography;
using Welletec.Polynom.Wrapper.Security.Enums;
using Welletec.Polynom.Wrapper.Security.ModelState;
using Welletec.Polynom.Wrapper.Security.Model.Classes;
using Welletec.Polynom.Wrapper.Security.Model.Tasks;
using Welletec.Polynom.Wrapper.Security.Protections;
using Welletec.Polynom.Wrapper.Security.Protections.Classes;
using Welletec.Polynom.Wrapper.Storage.Model;
using Welletec.Polynom.Wrapper.Tickets;
using ServiceModelEx;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using static Welletec.Polynom.Api.Enums.ApiDataViewType;
using UserFromSqlData = Welletec.Polynom.Api.DataContract.Struct.UserFromSqlData;
using Welletec.Polynom.Api.Exceptions.Types;
using Welletec.Polynom.Api.Exceptions.Factories;
using Welletec.Polynom.Api.Exceptions.Types.Messages;
using Welletec.Polynom.Api.DiagnosticMessages;
using Welletec.Polynom.Engine.Base.ORM.TypeLoader;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Export;
using Welletec.Polynom.Api.Service.Factories.Events;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Tables.Image;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Common.Extensions;
using Welletec.Polynom.Engine.Base.ORM.TypeLoader.Entity;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Tables.Video;
using Welletec.Polynom.Wrapper.Measurements.Classes.OdmfComputations;
using Welletec.Polynom.Wrapper.Auth;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Wrapper.Properties.Extensions.Helpers;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Tables.ActiveXComponent;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Tables.Documentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Services;
using Welletec.Polynom.Wrapper.Properties.Extensions.Services;
using Welletec.Polynom.Engine.DataLayer.Base.ConnectionStaff;
using ApiObjectIdentifier = Welletec.Polynom.Api.DataContract.Objects.ApiObjectIdentifier;



using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Measurements.Entities;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ModelChanging;
using PropertyProxy = Welletec.Polynom.Wrapper.Properties.Extensions.Model.ModelChanging.PropertyProxy;

namespace Welletec.Polynom.Api.Service.Internal
{
    internal partial class ObjectManager : ICheckProtectionCallback, IDisposable, IOperationManager, IClientModeControl
    {
        /// <summary>
        /// Converts wrapper user records into the client data contract, keeping only the name and
        /// the Windows-authorization flag. The result is a new list in the same order and of the
        /// same length as the input, and an empty input gives an empty list. A null input is not
        /// handled here: Select throws ArgumentNullException. A null element fails when its Name is
        /// read. Any other field added to the wrapper record is dropped unless it is mapped here as
        /// well.
        /// </summary>
        public IReadOnlyList<UserFromSqlData> ToUserFromSqlData(IReadOnlyList<Wrapper.FullMdm.Classes.UserFromSqlData> userFromSqlDatas)
        => userFromSqlDatas.Select(userFromSqlData => new UserFromSqlData(userFromSqlData.Name, userFromSqlData.IsWindowsAutorization)).ToList();
    }
}
