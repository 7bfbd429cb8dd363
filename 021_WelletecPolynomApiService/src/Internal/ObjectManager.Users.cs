/*
 * Converts wrapper-layer user records into the API's data-contract type, as one part of the
 * partial ObjectManager class. The bare name UserFromSqlData is aliased to the data-contract
 * struct, so only the parameter's fully qualified type refers to the wrapper class.
 */
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Resources;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Wrapper;
using Welletec.Polynom.Wrapper.EventLogRecords;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions;
using Welletec.Polynom.Wrapper.FullMdm.Builders;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Extensions;
using Welletec.Polynom.Wrapper.FullMdm.Model;
using Welletec.Polynom.Wrapper.FullMdm.Model.Entities;
using Welletec.Polynom.Wrapper.FullMdm.Model.Transactions;
using Welletec.Polynom.Wrapper.FullMdm.Operation;
using Welletec.Polynom.Wrapper.FullMdm.Transactions.Interfaces;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Measurements.Extensions;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Tickets;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using UserFromSqlData = Welletec.Polynom.Api.DataContract.Struct.UserFromSqlData;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using ApiObjectIdentifier = Welletec.Polynom.Api.ApiObjectIdentifier;



using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Internal
{
    internal partial class ObjectManager : ICheckProtectionCallback, IDisposable, IOperationManager, IClientModeControl
    {
        /// <summary>
        /// Each record becomes a new UserFromSqlData carrying only its name and the
        /// IsWindowsAutorization flag, in input order. ToList runs the mapping at once, so the
        /// result is a separate list that later changes to the input list do not affect. An empty
        /// input gives an empty list.
        /// </summary>
        public IReadOnlyList<UserFromSqlData> ToUserFromSqlData(IReadOnlyList<Wrapper.FullMdm.Classes.UserFromSqlData> userFromSqlDatas)
        => userFromSqlDatas.Select(userFromSqlData => new UserFromSqlData(userFromSqlData.Name, userFromSqlData.IsWindowsAutorization)).ToList();
    }
}
