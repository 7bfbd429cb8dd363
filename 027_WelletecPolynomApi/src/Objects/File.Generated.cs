/*
 * Client-side proxy for a file object held by a server. Getters read cached fields through
 * RequestData or EnsureManagedCollection, setters push new values through SendData, and operations
 * forward to ProxyClient with a metadata descriptor naming the server member. SetValue stores
 * incoming values into the fields by matching a byte index against the metadata. GetValue reads
 * back the name, description, dates and body. The description lives in an RtfString created in the
 * constructor and shared by its getter and both value hooks, and Dispose drops the cached body
 * bytes.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using static Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Objects
{
	internal class File : ApiObject, IFile
	{
		#region Implementing PropertyOwner
		
		private IImagePropertyValue _tileImage;
		public IImagePropertyValue TileImage
		{
			get
			{
				// Interface members such as TileImage are addressed with the File class meta plus
				// the interface member, while File's own members use their descriptor alone;
				// SetValue and GetValue match indices the same way.
				return RequestData(Meta.File, Meta.IntfPropertyOwner.TileImage, ref _tileImage);
			}
		}
		
		private ManagedApiCollection _realizedContracts;
		public IApiReadOnlyCollection<IContract> RealizedContracts
		{
			get
			{
				return EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.RealizedContracts, ref _realizedContracts);
			}
		}
		
		private ManagedApiCollection _allContracts;
		public IApiReadOnlyCollection<IContract> AllContracts
		{
			get
			{
				return EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.AllContracts, ref _allContracts);
			}
		}
		
		private ManagedApiCollection _inheritedConcepts;
		public IApiReadOnlyCollection<IConcept> InheritedConcepts
		{
			get
			{
				return EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.InheritedConcepts, ref _inheritedConcepts);
			}
		}
		
		private ManagedApiCollection _autoAppointedConcepts;
		public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts
		{
			get
			{
				return EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.AutoAppointedConcepts, ref _autoAppointedConcepts);
			}
		}
		
		private ManagedApiCollection _properties;
		public IApiReadOnlyCollection<IProperty> Properties
		{
			get
			{
				return EnsureManagedCollection<IProperty>(Meta.IntfPropertyOwner.Properties, ref _properties);
			}
		}
		
		private ManagedApiCollection _scopes;
		public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes
		{
			get
			{
				return EnsureManagedCollection<IPropertyOwnerScope>(Meta.IntfPropertyOwner.Scopes, ref _scopes);
			}
		}
		#endregion
		
		#region Implementing AbleToHaveChangeableName
		
		private string _name;
		public string Name
		{
			get
			{
				return RequestData(Meta.File, Meta.IntfAbleToHaveChangeableName.Name, ref _name);
			}
			set
			{
				// The field goes by reference together with the new value to SendData, so that
				// call can update the cached copy as well as send the value.
				SendData(Meta.File, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
			}
		}
		#endregion
		
		#region Implementing AbleToHaveDescription
		
		/// <summary>
		/// Non-null from construction on; its InnerValue holds the text that RequestData, SetValue
		/// and GetValue read or write.
		/// </summary>
		private RtfString _description;
		public IRtfString Description
		{
			get
			{
				// The text is loaded into the wrapper's InnerValue and the wrapper itself is
				// returned, so callers always get the instance created in the constructor.
				RequestData(Meta.File, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
				return _description;
			}
		}
		#endregion
		
		#region Implementing File
		
		private DateTime _creationDate;
		public DateTime CreationDate
		{
			get
			{
				return RequestData(Meta.File.CreationDate, ref _creationDate);
			}
			set
			{
				SendData(Meta.File.CreationDate, ref _creationDate, value);
			}
		}
		
		private DateTime _modificationDate;
		public DateTime ModificationDate
		{
			get
			{
				return RequestData(Meta.File.ModificationDate, ref _modificationDate);
			}
			set
			{
				SendData(Meta.File.ModificationDate, ref _modificationDate, value);
			}
		}
		
		/// <summary>
		/// Holds the whole file content once loaded; Dispose clears only this field.
		/// </summary>
		private byte[] _body;
		public byte[] Body
		{
			get
			{
				return RequestData(Meta.File.Body, ref _body);
			}
			set
			{
				SendData(Meta.File.Body, ref _body, value);
			}
		}
		
		private IDocument _document;
		public IDocument Document
		{
			get
			{
				return RequestData(Meta.File.Document, ref _document);
			}
		}
		
		/// <summary>
		/// Size, IsEmpty, Document and FilesOwner have no setter, and GetValue does not report
		/// them.
		/// </summary>
		private int _size;
		public int Size
		{
			get
			{
				return RequestData(Meta.File.Size, ref _size);
			}
		}
		
		private bool _isEmpty;
		public bool IsEmpty
		{
			get
			{
				return RequestData(Meta.File.IsEmpty, ref _isEmpty);
			}
		}
		
		private IFilesOwner _filesOwner;
		public IFilesOwner FilesOwner
		{
			get
			{
				return RequestData(Meta.File.FilesOwner, ref _filesOwner);
			}
		}
		#endregion
		
		#region Implementing AbleToHaveId
		
		private Guid _id;
		public Guid Id
		{
			get
			{
				return RequestData(Meta.File, Meta.IntfAbleToHaveId.Id, ref _id);
			}
		}
		#endregion
		
		public File(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
		{
			// The wrapper must exist before any value arrives, because SetValue writes its
			// InnerValue without a null check.
			_description = new RtfString(this, Meta.File, Meta.IntfAbleToHaveDescription.Description);
		}
		protected override bool SetValue(byte index, object value)
		{
			// The base class is tried first, then each scalar member in turn; returns false when
			// the index matches none, leaving the value unstored. The casts are unchecked: a
			// mismatched type throws InvalidCastException, and a null for a value-type member such
			// as Size or Id throws NullReferenceException on unboxing.
			if (base.SetValue(index, value)) return true;

			if (Meta.IntfPropertyOwner.TileImage.Match(Meta.File, index))
				_tileImage = (IImagePropertyValue)value;
			else if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.File, index))
				_name = (string)value;
			else if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.File, index))
				_description.InnerValue = (string)value;
			else if (Meta.File.CreationDate.Match(index))
				_creationDate = (DateTime)value;
			else if (Meta.File.ModificationDate.Match(index))
				_modificationDate = (DateTime)value;
			else if (Meta.File.Body.Match(index))
				_body = (byte[])value;
			else if (Meta.File.Document.Match(index))
				_document = (IDocument)value;
			else if (Meta.File.Size.Match(index))
				_size = (int)value;
			else if (Meta.File.IsEmpty.Match(index))
				_isEmpty = (bool)value;
			else if (Meta.File.FilesOwner.Match(index))
				_filesOwner = (IFilesOwner)value;
			else if (Meta.IntfAbleToHaveId.Id.Match(Meta.File, index))
				_id = (Guid)value;
			else
				return false;
			return true;
		}

		protected override bool GetValue(byte index, out object value)
		{
			// Counterpart of SetValue for outgoing data, covering only Name, Description,
			// CreationDate, ModificationDate and Body. Any other index, for example Size or Id,
			// returns false with value left as the base call set it.
			if (base.GetValue(index, out value)) return true;

			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.File, index))
				value = _name;
			else if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.File, index))
				value = _description.InnerValue;
			else if (Meta.File.CreationDate.Match(index))
				value = _creationDate;
			else if (Meta.File.ModificationDate.Match(index))
				value = _modificationDate;
			else if (Meta.File.Body.Match(index))
				value = _body;
			else
				return false;
			return true;
		}
		#region Implementing PropertyOwner
		
		public Protection GetProtection()
		{
			return ProxyClient.Execute<Protection, IFile>(this, Meta.IntfPropertyOwner.GetProtection);
		}
		
		public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
		{
			// The options enum is sent as its int value alongside contextGroup;
			// GetPropertiesOnlyFromContextGroup differs only in the server member it names.
			return ProxyClient.ExecuteCollection<IProperty, IFile>(this, Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions, contextGroup, (int)options);
		}
		
		public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
		{
			return ProxyClient.ExecuteCollection<IProperty, IFile>(this, Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions, contextGroup, (int)options);
		}
		
		public void CreateOwnProperty(IPropertyDefinition propertyDefinition)
		{
			ProxyClient.Execute<IFile>(this, Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition, propertyDefinition);
		}
		
		public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions)
		{
			// The definitions are sent as one collection argument in a single
			// ExecuteWithCollection call.
			ProxyClient.ExecuteWithCollection<IFile, IPropertyDefinition>(this, Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions, propertyDefinitions);
		}
		
		public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition)
		{
			return ProxyClient.Execute<bool, IFile>(this, Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition, propertyDefinition);
		}
		
		public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data)
		{
			// No proxy call is made here: the work is handed to the definition, with this file
			// passed as the owner.
			return definition.AssignPropertyValue(this, contract, data);
		}
		
		public void Evaluate()
		{
			ProxyClient.Execute<IFile>(this, Meta.IntfPropertyOwner.Evaluate);
		}
		
		public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData)
		{
			// The value data is serialized with PropertyValue.GetApiPropValueDataSerialize before
			// sending, while the definition and contract go as they are.
			return ProxyClient.Execute<bool, IFile>(this, Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData, definition, contract, PropertyValue.GetApiPropValueDataSerialize(valueData));
		}
		#endregion
		
		#region DeleteingObject
		
		public void Delete()
		{
			DeleteThis();
		}
		#endregion
		
		#region Implementing PropertyOwner Contracts
		
		public IContractRealization RealizeContract(IContract contract)
		{
			// Returns the realization object the server reports, whereas DerealizeContract returns
			// only a flag.
			return ProxyClient.Execute<IContractRealization, IFile>(this, Meta.IntfPropertyOwner.RealizeContractByContract, contract);
		}
		
		public bool DerealizeContract(IContract contract)
		{
			return ProxyClient.Execute<bool, IFile>(this, Meta.IntfPropertyOwner.DerealizeContractByContract, contract);
		}

		public void AddDynamicProperty(IContractPropertySource contractPropertySource)
		{
			ProxyClient.Execute<IFile>(this, Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource, contractPropertySource);
		}
		#endregion
		
		#region Implementing PropertyOwner Queries
		
		public IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default)
		{
			return ProxyClient.ExecuteCollection<IProperty, IFile>(this, Meta.IntfPropertyOwner.GetPropertiesByOptions, (int)options);
		}
		
		public IPropertyValue GetPropertyValue(string propDefCode)
		{
			return ProxyClient.Execute<IPropertyValue, IFile>(this, Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode, propDefCode);
		}
		
		public IProperty GetProperty (string propDefCode, IContract contract = null, bool ignoreEvents = false)
		{
			// contract defaults to null and ignoreEvents to false, and both are always forwarded
			// to the server member explicitly.
			return ProxyClient.Execute<IProperty, IFile>(this, Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents, propDefCode, contract, ignoreEvents);
		}
		
		public IProperty GetProperty (IPropertyQualifier propertyQualifier, bool ignoreEvents = false)
		{
			return ProxyClient.Execute<IProperty, IFile>(this, Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents, propertyQualifier, ignoreEvents);
		}
		
		public IContractRealization GetContractRealization(IContract contract)
		{
			return ProxyClient.Execute<IContractRealization, IFile>(this, Meta.IntfPropertyOwner.GetContractRealizationByContract, contract);
		}
		
		public bool CanRealizeContract(IContract contract)
		{
			return ProxyClient.Execute<bool, IFile>(this, Meta.IntfPropertyOwner.CanRealizeContractByContract, contract);
		}
		
		public bool CanDerealizeContract(IContract contract)
		{
			return ProxyClient.Execute<bool, IFile>(this, Meta.IntfPropertyOwner.CanDerealizeContractByContract, contract);
		}
		
		public bool Realizes(IContract contract)
		{
			return ProxyClient.Execute<bool, IFile>(this, Meta.IntfPropertyOwner.RealizesByContract, contract);
		}
		#endregion
		#region Implementing IDisposable
		/// <summary>
		/// Releases only the cached body bytes, leaving every other cached field in place; a later
		/// Body read goes back through RequestData.
		/// </summary>
		public void Dispose()
		{
			_body = null;
		}
		#endregion
	}
}
