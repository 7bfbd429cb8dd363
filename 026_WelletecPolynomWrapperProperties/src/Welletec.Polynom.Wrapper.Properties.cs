using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Wrapper.Common;
using System;

#region Package tag value. For internal use only.
[assembly: Welletec.Polynom.Wrapper.Common.UserRuntimeModel.ModuleDefinitionIdentifier("71BEC85B-CD08-44BA-AD84-CB2B631D4CB6")]
#endregion

namespace Welletec.Polynom.Wrapper.Properties 
{
	#region FormulaData
	/// <summary>
	/// FormulaData object.
	/// </summary>
	public class FormulaData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, Welletec.Polynom.Wrapper.Properties.IFormulaData
	{
        /// <summary>Code, read and written by the member name (the class has no positional Code attribute).</summary>
        public string Code { get => (string)GetMemberValue("Code"); set => SetMemberValue("Code", value); }
		/// <summary>
		/// Constructor.
		/// </summary>
		protected FormulaData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Updated)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <inheritdoc />
		public void Delete()
		{
			// This exposes the inherited PrivateDelete as a public member and does nothing else.
			// FormulaCatalogData and FormulaGroupData declare no Delete of their own in this file.
			PrivateDelete();
		}

		/// <summary>
		/// Get corresponding run-time class.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
		{
			// The classifier is looked up by the exact type FormulaData on every call, and every
			// descriptor getter calls this method again. Nothing is cached in this class. Because
			// typeof is fixed, a subclass calling this method still receives the FormulaData
			// classifier.
			return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.FormulaData));
		}
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Description.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDescription
		{
			get
			{
				// Every descriptor here selects its member by position in AllMembers. The index
				// must therefore follow the order in which the runtime model lists this class's
				// members, not the order of the properties in this file. If the model inserts or
				// moves a member, the cast throws InvalidCastException when an attribute slot now
				// holds a role, or the reverse. When the kind still matches, the descriptor
				// silently binds to the wrong member. This class uses positions 0 to 9, so
				// AllMembers must hold at least ten entries.
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
        }
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Name.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeName
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
        }
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member AbsoluteCode.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsoluteCode
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[2];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member StringAttributes.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStringAttributes
		{
			get
			{
				// Position 3 is a role between attributes at 2 and 4. Attributes and roles share
				// one numbering, so an index cannot be found by counting attributes alone or roles
				// alone.
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3];
			}
        }
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Id.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[4];
			}
        }
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Body.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeBody
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[5];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member Parameters.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleParameters
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[6];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member OwnerNode.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwnerNode
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[7];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member AppointedFormulas.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAppointedFormulas
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[8];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member InOwnerFormulas.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInOwnerFormulas
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[9];
			}
        }
		/// <summary>
		/// Data member Body. 
		/// </summary>
		public string Body
		{
			get
			{
				 // Body is declared first among the data members but is reached at position 5
				 // through AttributeBody. The property order in this file has no bearing on member
				 // positions.
				 return (string)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.AttributeBody);
			}
			set
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.AttributeBody, value);
			}
        }
		/// <summary>
		/// Data member Description. 
		/// </summary>
		public string Description
		{
			get
			{
				 return (string)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.AttributeDescription);
			}
			set
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.AttributeDescription, value);
			}
        }
		/// <summary>
		/// Data member Name. 
		/// </summary>
		public string Name
		{
			get
			{
				 return (string)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.AttributeName);
			}
			set
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.AttributeName, value);
			}
        }
		/// <summary>
		/// Data member Id. 
		/// </summary>
		public System.Guid Id
		{
			get
			{
				 // Unboxing to System.Guid throws NullReferenceException when GetMemberValue
				 // returns null, and InvalidCastException for any other boxed type. The Id
				 // attribute must therefore always hold a Guid. The string getters in this class
				 // pass a null through unchanged.
				 return (System.Guid)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.AttributeId);
			}
			set
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.AttributeId, value);
			}
        }
		/// <summary>
		/// Data member AbsoluteCode. 
		/// </summary>
		public string AbsoluteCode
		{
			get
			{
				 return (string)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.AttributeAbsoluteCode);
			}
			set
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.AttributeAbsoluteCode, value);
			}
        }
		/// <summary>
		/// Data member AppointedFormulas. 
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IAppointedFormulaData> AppointedFormulas
		{
			get
			{
				 // Collection roles expose only a getter. Members are added or removed through the
				 // returned collection, never by assigning a new one.
				 return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IAppointedFormulaData>)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.RoleAppointedFormulas);
			}
        }
		/// <summary>
		/// Data member InOwnerFormulas. 
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData> InOwnerFormulas
		{
			get
			{
				 return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData>)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.RoleInOwnerFormulas);
			}
        }
		/// <summary>
		/// Data member OwnerNode. 
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.IFormulaGroupData OwnerNode
		{
			get
			{
				 return (Welletec.Polynom.Wrapper.Properties.IFormulaGroupData)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.RoleOwnerNode);
			}
			set
			{
				// OwnerNode is a single-valued role, so it can be reassigned here, unlike this
				// class's collection roles. The value goes to SetMemberValue as given, with no
				// check in this class.
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.RoleOwnerNode, value);
			}
        }
		/// <summary>
		/// Data member Parameters. 
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IFormulaParameterData> Parameters
		{
			get
			{
				 return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IFormulaParameterData>)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.RoleParameters);
			}
        }
		/// <summary>
		/// Data member StringAttributes. 
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Common.IStringAttributeData> StringAttributes
		{
			get
			{
				 return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Common.IStringAttributeData>)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaData.RoleStringAttributes);
			}
        }
	}
	#endregion

	#region FormulaParameterData
	/// <summary>
	/// FormulaParameterData object.
	/// </summary>
	public class FormulaParameterData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, Welletec.Polynom.Wrapper.Properties.IFormulaParameterData
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		protected FormulaParameterData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Updated)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <inheritdoc />
		public void Delete()
		{
			PrivateDelete();
		}

		/// <summary>
		/// Get corresponding run-time class.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
		{
			return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.FormulaParameterData));
		}
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Name.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeName
		{
			get
			{
				// In this class the order is Name, Id, Body, OwnerFormula at positions 0 to 3.
				// Body is 2 here but 5 in FormulaData, so the two classes' descriptors are not
				// interchangeable.
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
        }
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Id.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
        }
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Body.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeBody
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[2];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member OwnerFormula.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwnerFormula
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3];
			}
        }
		/// <summary>
		/// Data member Body. 
		/// </summary>
		public string Body
		{
			get
			{
				 return (string)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaParameterData.AttributeBody);
			}
			set
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaParameterData.AttributeBody, value);
			}
        }
		/// <summary>
		/// Data member Name. 
		/// </summary>
		public string Name
		{
			get
			{
				 return (string)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaParameterData.AttributeName);
			}
			set
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaParameterData.AttributeName, value);
			}
        }
		/// <summary>
		/// Data member Id. 
		/// </summary>
		public System.Guid Id
		{
			get
			{
				 // Same unboxing rule as FormulaData.Id: a null or non-Guid stored value makes
				 // this getter throw.
				 return (System.Guid)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaParameterData.AttributeId);
			}
			set
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaParameterData.AttributeId, value);
			}
        }
		/// <summary>
		/// Data member OwnerFormula. 
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.IFormulaData OwnerFormula
		{
			get
			{
				 return (Welletec.Polynom.Wrapper.Properties.IFormulaData)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaParameterData.RoleOwnerFormula);
			}
			set
			{
				// OwnerFormula is single-valued like OwnerNode, and the assigned value is likewise
				// handed to SetMemberValue without a check here.
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaParameterData.RoleOwnerFormula, value);
			}
        }
	}
	#endregion

	#region FormulaCatalogData
	/// <summary>
	/// FormulaCatalogData object.
	/// </summary>
	public class FormulaCatalogData : Welletec.Polynom.Wrapper.Common.BaseCatalogData, Welletec.Polynom.Wrapper.Properties.IFormulaCatalogData
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		protected FormulaCatalogData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Updated)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Get corresponding run-time class.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
		{
			// This is declared new so that this class resolves its descriptors against its own
			// runtime class instead of the one BaseCatalogData uses. Static members are not
			// virtual, so code typed against BaseCatalogData still reaches the base descriptors.
			// Each set has to be kept in step with its own class.
			return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.FormulaCatalogData));
		}
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Name.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeName
		{
			get
			{
				// Positions start again at 0 within this class's AllMembers. Name is 0 here, 1 in
				// FormulaGroupData and 1 in FormulaData, so a descriptor taken from one class must
				// not be used with another class's objects.
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
        }
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Id.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member RootNodes.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRootNodes
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[2];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member AllCatalogNodes.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAllCatalogNodes
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member SerialNumbers.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSerialNumbers
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[4];
			}
        }
	}
	#endregion

	#region FormulaGroupData
	/// <summary>
	/// FormulaGroupData object.
	/// </summary>
	public class FormulaGroupData : Welletec.Polynom.Wrapper.Common.BaseGroupData, Welletec.Polynom.Wrapper.Properties.IFormulaGroupData
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		protected FormulaGroupData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Updated)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Get corresponding run-time class.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
		{
			// This follows the same pattern as the catalog. The hiding new statics bind every
			// inherited member to the FormulaGroupData classifier, not to the one BaseGroupData
			// uses.
			return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.FormulaGroupData));
		}
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Description.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDescription
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
        }
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Name.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeName
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
        }
		/// <summary>
		/// Attribute descriptor. Corresponding attribute of data member Id.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[2];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member ChildNodes.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleChildNodes
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member ParentNode.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleParentNode
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[4];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member WhereRootNode.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleWhereRootNode
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[5];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member AllParentNodes.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAllParentNodes
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[6];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member AllChildNodes.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAllChildNodes
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[7];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member CatalogNodeToCatalogNodeData_AllChildNodes.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllChildNodes
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[8];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member CatalogNodeToCatalogNodeData_AllParentNodes.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllParentNodes
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[9];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member Catalog.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleCatalog
		{
			get
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[10];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member SerialNumbers.
		/// </summary>
		public new static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSerialNumbers
		{
			get
			{
				// SerialNumbers sits at 11 here but at 4 in FormulaCatalogData, because each class
				// keeps its own numbering.
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[11];
			}
        }
		/// <summary>
		/// Role descriptor. Corresponding role of data member Formulas.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulas
		{
			get
			{
				// Formulas is the only member this class declares beyond the inherited ones. It
				// follows the twelve inherited members at positions 0 to 11, which puts it at 12.
				// If the model places another member before it, this index must move with it.
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[12];
			}
        }
		/// <summary>
		/// Data member Formulas. 
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IFormulaData> Formulas
		{
			get
			{
				 return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IFormulaData>)GetMemberValue(Welletec.Polynom.Wrapper.Properties.FormulaGroupData.RoleFormulas);
			}
        }
	}
	#endregion
}
