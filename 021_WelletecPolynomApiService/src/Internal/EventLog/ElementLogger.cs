/*
 * Wraps each change to an element of the object tree in logging: creating, editing, deleting,
 * moving, copying, linking documents and viewpoints, extra locations, formulas, dynamic properties
 * and contract realization. Each public method takes the change as a delegate and runs it. When
 * the delegate returns, the method writes a record of the matching EventKind to the shared
 * EventLogger. When it throws, the method writes the matching failure kind and rethrows the same
 * exception, so callers still see the error. Names and the catalog reference id are usually read
 * before the delegate runs, so the record shows the state before the change.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

/// <summary>
/// Представляет регистратор событий при операциях с графом объекта внутри дерева объектов.
/// </summary>
public class ElementLogger
{
	#region Поля

	/// <summary>
	/// Shared sink for every record written here. Nothing in this class checks it for null, so it
	/// must be set for any log call to work.
	/// </summary>
	private readonly EventLogger _logger;
	/// <summary>
	/// Used only when formatting property values. It is passed to PropertyOwnerLogger, which builds
	/// the contract part of the displayed text.
	/// </summary>
	private readonly IConcept _ownConcept;
	#endregion

	#region Конструкторы

	/// <summary>
	/// Only stores both arguments, with no validation. One instance can log any number of
	/// operations.
	/// </summary>
	public ElementLogger(EventLogger logger, IConcept ownConcept)
	{
		_logger = logger;
		_ownConcept = ownConcept;
	}

	#endregion

	#region CreateOut

	public IElement LogCreating(Func<IElement> creatingFunc, IGroup group)
	{
		// Creation has no element yet, so the reference id comes from the group's structure item
		// and not from GetReferenceId.
		var idContract = group.StructureItemReference.Id;
		try
		{
			var element = creatingFunc.Invoke();
			_logger.AddEventRecord(EventKind.CreateOut, new[] { element.Name }, element.ObjectId,
				element.TypeId, idContract);
			return element;
		}
		catch (Exception e)
		{
			// The failure record uses 0 for both the object id and the type id, because the failed
			// call produced no element to take them from.
			_logger.AddErrorRecord(EventKind.CreateOutFailed, new[] { e.Message }, 0, 0,
				idContract);
			throw;
		}
	}

	public void LogPropertyEditing<T>(Action<IElement, T, T> propertyEditingAction, IElement element, string displayPropertyName, T oldValue, T newValue)
	{
		var elementName = element.Name;
		// Read before the action runs, so the record keeps the catalog the element belonged to
		// before the edit.
		var idContract = GetReferenceId(element);
		try
		{
			// The action receives both the old and the new value; applying the new one is up to
			// the delegate.
			propertyEditingAction.Invoke(element, oldValue, newValue);
			// Values are written with ToString, and a null value becomes a null argument. Example:
			// editing from 5 to 7 gives the arguments (name, element, "5", "7").
			_logger.AddEventRecord(EventKind.EditOut, new[] { displayPropertyName, elementName, oldValue?.ToString(), newValue?.ToString() },
				element.ObjectId, element.TypeId, idContract);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.EditOutFailed, new[]
			{
				displayPropertyName, elementName, oldValue?.ToString(), newValue?.ToString(), e.Message 
			}, element.ObjectId, element.TypeId, idContract);
			throw;
		}
	}

	public void LogPropertyEditingWithoutValues<T>(
		Action<IElement, T, T> propertyEditingAction, IElement element, string displayPropertyName, T oldValue, T newValue)
	{
		var elementName = element.Name;
		var idContract = GetReferenceId(element);
		try
		{
			propertyEditingAction.Invoke(element, oldValue, newValue);
			// Same flow as LogPropertyEditing, but only the property name and the element name are
			// recorded. The old and new values are still passed to the action but never reach the
			// log.
			_logger.AddEventRecord(EventKind.EditWithoutValuesOut, new[]
			{
				displayPropertyName,
				elementName
			}, element.ObjectId, element.TypeId, idContract);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.EditOutWithoutValuesFailed, new[]
			{
				displayPropertyName,
				elementName, e.Message
			}, element.ObjectId, element.TypeId, idContract);
			throw;
		}
	}

	public void LogDeleting(Action deletingAction, IElement element)
	{
		// Name and reference id are taken before deletion. The object id and type id are read from
		// the element after the action has run.
		var elementName = element.Name;
		var idContract = GetReferenceId(element);
		try
		{
			deletingAction();
			_logger.AddEventRecord(EventKind.DeleteOut, new[] { elementName }, element.ObjectId, element.TypeId, idContract);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.DeleteOutFailed, new[] { elementName, e.Message }, element.ObjectId,
				element.TypeId, idContract);
			throw;
		}
	}

	/// <summary>
	/// The parent names are supplied by the caller as text. This method does not read them from the
	/// tree.
	/// </summary>
	public void LogMoving(Action movingAction, IElement element, string oldParentName, string newParentName)
	{
		var elementName = element.Name;
		// Taken before the move, so the record carries the reference id of the original group's
		// catalog.
		var idContract = GetReferenceId(element);
		try
		{
			movingAction();
			_logger.AddEventRecord(EventKind.MoveOut, new[] { elementName, oldParentName, newParentName },
				element.ObjectId, element.TypeId, idContract);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.MoveOutFailed, new[] { elementName, oldParentName, newParentName, e.Message },
				element.ObjectId, element.TypeId, idContract);
			throw;
		}
	}

	public IElement LogCopying(Func<IElement, IElement> copyingFunc, IElement element)
	{
		var copiedName = element.Name;
		var idContract = GetReferenceId(element);
		try
		{
			var copiedElement = copyingFunc(element);

			// On success the record carries the copy's object id and type id, and the arguments
			// are the source name followed by the copy's name.
			_logger.AddEventRecord(EventKind.CopyOut, new[] { copiedName, copiedElement.Name },
				copiedElement.ObjectId, copiedElement.TypeId, idContract);

			return copiedElement;
		}
		catch (Exception e)
		{
			// On failure there is no copy, so the source element's ids are used instead.
			_logger.AddErrorRecord(EventKind.CopyOutFailed, new[] { copiedName, e.Message },
				element.ObjectId, element.TypeId, idContract);
			throw;
		}
	}

	public void LogPropertyValueChanging(
			Action<IPropertyValueOwner, IPropertyQualifier, IPropertyValueProxy, IMeasureUnit> changingAction,
			IElement element,
			IPropertyQualifier propertyQualifier,
			IPropertyValueProxy oldValue, IMeasureUnit oldMeasureUnit,
			IPropertyValueProxy newValue, IMeasureUnit newMeasureUnit)
	{
		var elementName = element.Name;
		// Hands the whole flow to PropertyOwnerLogger. The element is passed both as the value
		// owner and again as a later argument. The four kinds are given in a fixed order (value,
		// value with unit, null value, null value with unit), so their order must match what that
		// method expects.
		PropertyOwnerLogger.LogPropertyValueChanging(
			changingAction,
			element,
			propertyQualifier,
			oldValue, oldMeasureUnit,
			newValue, newMeasureUnit,
			GetReferenceId(element), elementName,
			element,
			new[]
			{
				EventKind.EditValueOut,
				EventKind.EditValueWithMeasureUnitOut,
				EventKind.EditValueAsNullOut,
				EventKind.EditValueAsNullWithMeasureUnitOut,
			},
			_logger,
			_ownConcept,
			true);
	}

	/// <summary>
	/// Document linking and unlinking, and viewpoint linking and unlinking, share one pattern. The
	/// element name and the linked object's name are recorded, plus the exception message on
	/// failure.
	/// </summary>
	public void LogDocumentLinking(Action action, IElement element, IDocument document)
	{
		var elementName = element.Name;
		var documentName = document.Name;
		var idContract = GetReferenceId(element);
		try
		{
			action();
			_logger.AddEventRecord(EventKind.LinkDocumentOut, new[] { elementName, documentName },
				element.ObjectId,
				element.TypeId, idContract);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.LinkDocumentOutFailed, new[] { elementName, documentName, e.Message },
				element.ObjectId,
				element.TypeId, idContract);
			throw;
		}
	}

	public void LogDocumentUnlinking(Action action, IElement element, IDocument document)
	{
		var elementName = element.Name;
		var documentName = document.Name;
		var idContract = GetReferenceId(element);
		try
		{
			action();
			_logger.AddEventRecord(EventKind.UnlinkDocumentOut, new[] { elementName, documentName },
				element.ObjectId,
				element.TypeId, idContract);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.UnlinkDocumentOutFailed, new[] { elementName, documentName, e.Message },
				element.ObjectId,
				element.TypeId, idContract);
			throw;
		}
	}

	public void LogViewpointLinking(Action action, IElement element, IViewpoint viewpoint)
	{
		var elementName = element.Name;
		var viewpointName = viewpoint.Name;
		var idContract = GetReferenceId(element);
		try
		{
			action();
			_logger.AddEventRecord(EventKind.LinkViewpointOut, new[] { elementName, viewpointName },
				element.ObjectId,
				element.TypeId, idContract);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.LinkViewpointOutFailed, new[] { elementName, viewpointName, e.Message },
				element.ObjectId,
				element.TypeId, idContract);
			throw;
		}
	}

	public void LogViewpointUnlinking(Action action, IElement element, IViewpoint viewpoint)
	{
		var elementName = element.Name;
		var viewpointName = viewpoint.Name;
		var idContract = GetReferenceId(element);
		try
		{
			action();
			_logger.AddEventRecord(EventKind.UnlinkViewpointOut, new[] { elementName, viewpointName },
				element.ObjectId,
				element.TypeId, idContract);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.UnlinkViewpointOutFailed, new[] { elementName, viewpointName, e.Message },
				element.ObjectId,
				element.TypeId, idContract);
			throw;
		}
	}

	public void LogPropertyValueEvaluating(Action evaluatingAction, IConceptualProperty property, 
		IElement element)
	{
		// These display strings are built outside the try block. If formatting throws here, no
		// record is written.
		var displayContractName = PropertyOwnerLogger.FormatContractPart(property.Qualifier, _ownConcept);
		var displayPropertyName = PropertyOwnerLogger.FormatPropertyDisplayName(property.Qualifier);
		var idContract = GetReferenceId(element);
		try
		{
			// The old value is captured as a proxy before the evaluation runs.
			var oldValue = property.Value?.ToProxy();
			// The measure unit is read once, before evaluation, and used to format both the old
			// and the new value.
			var measureUnit = property.MeasureUnit;
			var displayOldValue = PropertyOwnerLogger.FormatValuePart(oldValue, measureUnit);
			evaluatingAction();
			var newValue = property.Value?.ToProxy();
			var displayNewValue = PropertyOwnerLogger.FormatValuePart(newValue, measureUnit);

			var elementName = element.Name;
			// When evaluation leaves the value unchanged, for example 10 before and 10 after,
			// nothing is logged and the method returns quietly.
			if (Equals(oldValue, newValue))
				return;
			
			EventKind eventKind;
			string[] messageArguments;

			// The visibility check uses the old value, or the new one if the old value is null.
			// When values may not be shown, the record keeps only the property, contract and
			// element names.
			if (PropertyOwnerLogger.CanLogPropertyValue(oldValue ?? newValue))
			{
				eventKind = EventKind.EvaluateValueOut;
				messageArguments = new[] { displayPropertyName, displayContractName, elementName, displayOldValue, displayNewValue };
			}
			else
			{
				eventKind = EventKind.EvaluateValueInvisibleOut;
				messageArguments = new[] { displayPropertyName, displayContractName, elementName };
			}
			_logger.AddEventRecord(eventKind, messageArguments, element.ObjectId, element.TypeId, idContract);
		}
		catch (Exception e)
		{
			// The name is read again here because the variable declared inside the try block is
			// not in scope in the catch block.
			var elementName = element.Name;
			_logger.AddErrorRecord(EventKind.EvaluateValueOutFailed, new[]
			{
				displayPropertyName, displayContractName, elementName,
				e.Message
			}, element.ObjectId,
				element.TypeId, idContract);
			throw;
		}
	}

	/// <summary>
	/// Follows the element's owner group to its parent catalog and returns that catalog's reference
	/// id. This id is the last id in almost every record.
	/// </summary>
	private Guid GetReferenceId(IElement element)
	{
		return element.OwnerGroup.ParentCatalog.Reference.Id;
	}

	public IStringAttribute LogAddingExtraLocation(Func<IStringAttribute> addingExtraLocationFunc, IElement element, string extraLocation)
	{
		var elementName = element.Name;
		var idContract = GetReferenceId(element);
		try
		{
			// The record uses the caller's extraLocation text, not the value of the attribute the
			// function returns.
			var newExtraLocation = addingExtraLocationFunc.Invoke();
			_logger.AddEventRecord(EventKind.AddExtraLocationOut, new[] { elementName, extraLocation },
				element.ObjectId, element.TypeId, idContract);
			return newExtraLocation;
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.AddExtraLocationOutFailed, new[] { elementName, extraLocation, e.Message },
				element.ObjectId, element.TypeId, idContract);
			throw;
		}
	}

	public void LogRemovingExtraLocation(Action removingExtraLocationAction, IElement element, IStringAttribute extraLocation)
	{
		var elementName = element.Name;
		var idContract = GetReferenceId(element);
		try
		{
			removingExtraLocationAction();
			// extraLocation.Value is read after the removal action has run, in both the success
			// record and the failure record.
			_logger.AddEventRecord(EventKind.RemoveExtraLocationOut, new[] { elementName, extraLocation.Value },
				element.ObjectId, element.TypeId, idContract);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.RemoveExtraLocationOutFailed, new[] { elementName, extraLocation.Value, e.Message },
				element.ObjectId, element.TypeId, idContract);
			throw;
		}
	}

	public void LogSettingFormulaToProperty(Action<IPropertyOwner, IContractPropertySource, IFormula> settingAction,
		IElement element, IContractPropertySource contractPropertySource, IFormula oldFormula, IFormula newFormula)
	{
		var elementName = element.Name;
		var propertyName = contractPropertySource.DisplayName;
		var contractName = contractPropertySource.Contract.Name;
		// A null formula is shown as "<Null>". Example: setting a formula where there was none
		// records the old name as "<Null>".
		var oldFormulaName = oldFormula?.Name ?? "<Null>";
		var newFormulaName = newFormula?.Name ?? "<Null>";
		var id = element.ObjectId;
		var typeId = element.TypeId;
		var idContract = GetReferenceId(element);
		try
		{
			// Only the new formula is given to the action; the old one is used only for the log
			// text.
			settingAction(element, contractPropertySource, newFormula);
			_logger.AddEventRecord(EventKind.SetFormulaOut, new[] { elementName, propertyName, contractName, oldFormulaName, newFormulaName },
				id, typeId, idContract);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.SetFormulaOutFailed, new[] {
				elementName, propertyName, contractName, oldFormulaName, newFormulaName, e.Message },
				id, typeId, idContract);
			throw;
		}
	}

	public void LogSettingUsePropertyValueForEvaluationOfProperty(
		Action<IPropertyOwner, IContractPropertySource, bool> settingAction,
		IElement element, IContractPropertySource contractPropertySource,
		bool oldUsePropertyValue, bool newUsePropertyValue)
	{
		var elementName = element.Name;
		var propertyName = contractPropertySource.DisplayName;
		var contractName = contractPropertySource.Contract.Name;
		var id = element.ObjectId;
		var typeId =  element.TypeId;
		var idContract = GetReferenceId(element);
		// Both flags are turned into text before the action, so they print as "True" or "False".
		var displayOldValue = oldUsePropertyValue.ToString();
		var displayNewValue = newUsePropertyValue.ToString();
		try
		{
			settingAction(element, contractPropertySource, newUsePropertyValue);
			_logger.AddEventRecord(EventKind.SetUsePropertyValueForEvaluationOut, new[]
			{
				elementName, propertyName, contractName,
				displayOldValue, displayNewValue
			}, id, typeId, idContract);
		}
		catch (Exception e)
		{
			_logger.AddErrorRecord(EventKind.SetUsePropertyValueForEvaluationOutFailed, new[] {
				elementName, propertyName, contractName,
				displayOldValue, displayNewValue,
				e.Message },
				id, typeId, idContract);
			throw;
		}
	}

	public IContractRealization? LogRealizingOwnContract(Func<IPropertyOwner, IContract, IContractRealization?> realizingFunc,
		IElement element, IContract contract)
	{
		var elementName = element.Name;
		var contractName = contract.Name;
		var id = element.ObjectId;
		var typeId = element.TypeId;
		var idContract = GetReferenceId(element);
		try
		{
			// When the element already realizes the contract, that realization is returned. The
			// function is not called and nothing is logged.
			var existingContractRealization = element.GetContractRealization(contract);
			if (existingContractRealization is not null)
				return existingContractRealization;

			var realization = realizingFunc(element, contract);
			// A null result from the function means nothing was realized. It is returned without a
			// record.
			if (realization is null)
				return realization;

			_logger.AddEventRecord(EventKind.RealizeContractOut, new[] { elementName, contractName },
				id, typeId, idContract);

			return realization;
		} 
		catch (Exception e)
		{
			// The failure here is written with AddEventRecord, not AddErrorRecord, and then the
			// exception is rethrown.
			_logger.AddEventRecord(EventKind.RealizeContractOutFailed, new[] { elementName, contractName, e.Message },
				id, typeId, idContract);
			throw;
		}
	}

	public bool LogDerealizingOwnContract(Func<IPropertyOwner, IContract, bool> derealizingFunc, IElement element, IContract contract)
	{
		var elementName = element.Name;
		var contractName = contract.Name;
		var id = element.ObjectId;
		var typeId = element.TypeId;
		var idContract = GetReferenceId(element);

		try
		{
			// A false result means nothing was removed. The method returns false and writes no
			// record, so only a true result is logged.
			if (!derealizingFunc(element, contract))
				return false;
			_logger.AddEventRecord(EventKind.DerealizeContractOut, new[] { elementName, contractName },
				id, typeId, idContract);
			return true;
		}
		catch(Exception e)
		{
			_logger.AddEventRecord(EventKind.DerealizeContractOutFailed, new[] { elementName, contractName, e.Message },
				id, typeId, idContract);
			throw;
		}
	}

	public void LogAddDynamicProperty(Action<IPropertyOwner, IContractPropertySource> addDynamicPropertyAction,
		IElement element, IContractPropertySource contractPropertySource)
	{
		var elementName = element.Name;
		var propertyName = contractPropertySource.DisplayName;
		var contractName = contractPropertySource.Contract.Name;
		var id = element.ObjectId;
		var typeId = element.TypeId;
		var idContract = GetReferenceId(element);
		try
		{
			// The record lists the element, the property's display name and the name of its source
			// contract.
			addDynamicPropertyAction(element, contractPropertySource);
			_logger.AddEventRecord(EventKind.AddDynamicPropertyOut, new[] { elementName, propertyName, contractName },
				id, typeId, idContract);
		}
		catch (Exception e)
		{
			// The failure here is also written with AddEventRecord before the exception is
			// rethrown.
			_logger.AddEventRecord(EventKind.AddDynamicPropertyOutFailed, new[] { elementName, propertyName, contractName, e.Message },
				id, typeId, idContract);
			throw;
		}
	} 
	#endregion
}
