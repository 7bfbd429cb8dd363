/*
 * Bundles an entity, operation metadata and call parameters into one request and converts the
 * parameters when the request is built. StrongApiEntity values and sequences of them become their
 * ApiObjectData. ApiObjectData values are rebuilt recursively, so entity references nested in
 * attributes or parameters are converted as well. AsObjectData then wraps the converted parameters
 * as a SyncOverAsyncOperation object. The generic subclass adds a settable Result slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Metadata.Base;
using OperationMeta = Welletec.Polynom.Api.Metadata.Base.OperationMeta;

namespace Welletec.Polynom.Api.Clients
{
	internal class OperationData
	{
		private readonly IReadOnlyList<object> _parameters;

		public OperationData(IApiEntity apiEntity, OperationMeta operationMeta, params object[] parameters)
			: this(apiEntity, operationMeta, (IReadOnlyList<object>)parameters)
		{
		}

		public OperationData(IApiEntity apiEntity, OperationMeta operationMeta, IReadOnlyList<object> parameters = null)
		{
			ApiEntity = apiEntity;
			// A null entity is allowed, and its identifier then falls back to
			// ApiObjectIdentifier.Empty.
			ApiEntityId = apiEntity?.Identifier ?? ApiObjectIdentifier.Empty;
			OperationMeta = operationMeta;
			_parameters = parameters;
			Parameters = GetParameters(_parameters);
		}

		public IApiEntity ApiEntity { get; }

		public OperationMeta OperationMeta { get; }

		public IReadOnlyList<object> Parameters { get; }

		public ApiObjectIdentifier ApiEntityId { get; }

		public bool IgnoreEvents { get; set; }

		private static IReadOnlyList<object> GetParameters(IReadOnlyList<object> parameters)
		{
			// A null list stays null instead of becoming empty, so AsObjectData sends null
			// parameters.
			if (parameters == null)
				return null;

			var objects = new object[parameters.Count];
			for (int i = 0; i < parameters.Count; i++)
			{
				var parameter = parameters[i];
				objects[i] = GetValidObject(parameter);
			}

			return objects;
		}

		private static object GetValidObject(object parameter)
		{
			object obj;
			switch (parameter)
			{
				case StrongApiEntity strongApiEntity:
					obj = GetApiObjectData(strongApiEntity.ObjectData);
					break;

				// A sequence of entities becomes an ApiObjectData array, while any other sequence
				// passes through unchanged.
				case IEnumerable<StrongApiEntity> enumerable:
					obj = enumerable.Select(t => GetApiObjectData(t.ObjectData)).ToArray();
					break;

				case ApiObjectData apiObjectData:
					obj = GetApiObjectData(apiObjectData);
					break;

				default:
					obj = parameter;
					break;
			}

			return obj;
		}

		private static ApiObjectData GetApiObjectData(ApiObjectData data)
		{
			// A StrongApiEntity whose entity is not an ApiEntity yields null here.
			if (data == null)
				return null;

			var attributes = data.Attributes.ToArray();
			var apiAttributes = new ApiObjectAttribute[attributes.Length];
			for (int i = 0; i < attributes.Length; i++)
			{
				var attribute = attributes[i];
				ApiObjectAttribute objectAttribute;
				// Attribute indices are kept. Non-object values still go through GetValidObject so
				// entity references inside attributes get converted.
				if (attribute.Value is ApiObjectData objectData)
					objectAttribute = new ApiObjectAttribute(attribute.Index, GetApiObjectData(objectData));
				else
					objectAttribute = new ApiObjectAttribute(attribute.Index, GetValidObject(attribute.Value));
				apiAttributes[i] = objectAttribute;
			}

			// Builds a new ApiObjectData and converts its own parameters the same way.
			return new ApiObjectData(data.ObjectType, data.Identifier, GetParameters(data.Parameters), data.OperationIndex, data.Options, apiAttributes, data.ObjectInfo);
		}

		public ApiObjectData AsObjectData()
		{
			// Uses the already converted Parameters, and narrows the options to a byte.
			return new ApiObjectData(ObjectType.SyncOverAsyncOperation, ApiEntityId, Parameters, OperationMeta.Index, (byte)OperationMeta.Options, null);
		}
	}

	internal class OperationData<T> : OperationData
	{
		public OperationData(IApiEntity apiEntity, OperationMeta operationMeta, IReadOnlyList<object> parameters = null)
			: base(apiEntity, operationMeta, parameters)
		{
		}

		public OperationData(IApiEntity apiEntity, OperationMeta operationMeta, params object[] parameters)
			: base(apiEntity, operationMeta, parameters)
		{
		}

		public T Result { get; set; }
	}
}
