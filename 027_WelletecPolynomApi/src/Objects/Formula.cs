/*
 * Represents a formula whose name, code, description, body, owner references and id live in
 * private fields, read through RequestData and written through SendData, each keyed by a member
 * meta. The parameter and appointer collections come from EnsureManagedCollection. Creating
 * parameters, evaluating, moving and copying are forwarded to ProxyClient with the matching method
 * meta and arguments. SetValue and GetValue translate between a member index and the fields after
 * the base class has handled any index it knows.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System;

namespace Welletec.Polynom.Api.Objects
{
    internal class Formula : ApiObject, IFormula
    {
        private string _name;
        private string _code;
        /// <summary>
        /// Created once in the constructor and never replaced. Its InnerValue holds the text, so
        /// Description always returns the same wrapper instance.
        /// </summary>
        private RtfString _description;
        private string _body;
        private IBaseGroup _ownerBaseGroup;
        private ManagedApiCollection _parameters;
        private ManagedApiCollection _allAppointers;
        private IFormulaGroup _ownerGroup;
        private Guid _id;

        public Formula(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
            // The wrapper receives this object and the description member meta, which ties it to
            // the same member that the Description getter and SetValue use.
            _description = new RtfString(this, Meta.Formula, Meta.IntfAbleToHaveDescription.Description);
        }

        #region Implementation of IAbleToHaveChangeableName

        public string Name
        {
            get => RequestData(Meta.Formula, Meta.IntfAbleToHaveChangeableName.Name, ref _name);
            set => SendData(Meta.Formula, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
        }

        #endregion

        #region Implementation of ICodeableApiObject

        public string Code
        {
            get => RequestData(Meta.Formula, Meta.IntfCodeableApiObject.Code, ref _code);
            set => SendData(Meta.Formula, Meta.IntfCodeableApiObject.Code, ref _code, value);
        }
        #endregion

        #region Implementation of IAbleToHaveDescription

        public IRtfString Description
        {
            get
            {
                // RequestData fills the wrapper's InnerValue by reference and its return value is
                // discarded. Callers get the wrapper itself.
                RequestData(Meta.Formula, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
                return _description;
            }
        }

        #endregion

        public string Body
        {
            // Body and OwnerGroup are members of Meta.Formula itself, so they use the
            // single-argument overloads instead of a type-plus-interface-member pair.
            get => RequestData(Meta.Formula.Body, ref _body);
            set => SendData(Meta.Formula.Body, ref _body, value);
        }

        #region Implementation of IBaseGroupMember

        public IBaseGroup OwnerBaseGroup
        {
            get => RequestData(Meta.Formula, Meta.IntfBaseGroupMember.OwnerBaseGroup, ref _ownerBaseGroup);
            set => SendData(Meta.Formula, Meta.IntfBaseGroupMember.OwnerBaseGroup, ref _ownerBaseGroup, value);
        }

        #endregion

        /// <summary>
        /// Each access passes the same field by reference to EnsureManagedCollection, along with
        /// the member meta of the collection.
        /// </summary>
        public IApiReadOnlyCollection<IFormulaParameter> Parameters => EnsureManagedCollection<IFormulaParameter>(Meta.Formula.Parameters, ref _parameters);
        public IApiReadOnlyCollection<IFormulaAppointer> AllAppointers => EnsureManagedCollection<IFormulaAppointer>(Meta.Formula.AllAppointers, ref _allAppointers);

        public IFormulaGroup OwnerGroup
        {
            get => RequestData(Meta.Formula.OwnerGroup, ref _ownerGroup);
            set => SendData(Meta.Formula.OwnerGroup, ref _ownerGroup, value);
        }

        #region Implementation of IAbleToHaveId

        public Guid Id => RequestData(Meta.Formula, Meta.IntfAbleToHaveId.Id, ref _id);

        #endregion

        public IFormulaParameter CreateParameter(string name, string body, Guid? id = default, ObjectStorageType storageType = ObjectStorageType.Persistent)
        {
            // id defaults to null and storageType to Persistent. The storage type is sent as its
            // byte value, so a call with only a name and body sends name, body, null and the byte
            // of ObjectStorageType.Persistent.
            return ProxyClient.Execute<IFormulaParameter, IFormula>(this, Meta.Formula.CreateParameterByNameAndBodyAndIdAndStorageType, name, body, id, (byte)storageType);
        }

        public IAsyncOperation EvaluateAsync()
        {
            return ProxyClient.Execute<IAsyncOperation, IFormula>(this, Meta.Formula.EvaluateAsync);
        }

        public IPropertyValueData Evaluate(IProperty property)
        {
            // Evaluating against a property goes through a dedicated ProxyClient method instead of
            // the generic Execute, and returns the property value data.
            return ProxyClient.EvaluateFormulaByProperty(this, Meta.Formula.EvaluateByProperty, property);
        }

        public void MoveTo(IFormulaGroup destinationGroup)
        {
            ProxyClient.Execute<IFormula>(this, Meta.Formula.MoveToByDestinationGroup, destinationGroup);
        }

        public void Delete()
        {
            DeleteThis();
        }

        public bool CanMoveTo(IFormulaGroup destinationGroup)
        {
            // Lets a caller check a destination group before passing the same group to MoveTo.
            return ProxyClient.Execute<bool, IFormula>(this, Meta.Formula.CanMoveToByDestinationGroup, destinationGroup);
        }
        public IFormula CopyTo(IFormulaGroup formulaGroup, string nameOfCopy)
        {
            return ProxyClient.Execute<IFormula, IFormula>(this, Meta.Formula.CopyToByFormulaGroupAndNameOfCopy, formulaGroup, nameOfCopy);
        }

        #region Overrides of GraphObject

        /// <summary>
        /// After the base class declines, the index is matched against each member in turn. The
        /// description index writes into the existing RtfString's InnerValue rather than creating a
        /// new wrapper.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Formula, index))
            {
                _name = (string)value;
                return true;
            }
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.Formula, index))
            {
                _code = (string)value;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Formula, index))
            {
                _description.InnerValue = (string)value;
                return true;
            }
            if (Meta.Formula.Body.Match(index))
            {
                _body = (string)value;
                return true;
            }
            if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Formula, index))
            {
                _ownerBaseGroup = (IBaseGroup)value;
                return true;
            }
            if (Meta.Formula.OwnerGroup.Match(index))
            {
                _ownerGroup = (IFormulaGroup)value;
                return true;
            }
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.Formula, index))
            {
                _id = (Guid)value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works like SetValue but reads: the base class is asked first. If no branch matches,
        /// false is returned and value keeps whatever base.GetValue assigned to it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Formula, index))
            {
                value = _name;
                return true;
            }
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.Formula, index))
            {
                value = _code;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Formula, index))
            {
                value = _description.InnerValue;
                return true;
            }
            if (Meta.Formula.Body.Match(index))
            {
                value = _body;
                return true;
            }
            if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Formula, index))
            {
                // Owner references are returned through GetStrongApiEntity rather than as the raw
                // field.
                value = this.GetStrongApiEntity(_ownerBaseGroup);
                return true;
            }
            if (Meta.Formula.OwnerGroup.Match(index))
            {
                value = this.GetStrongApiEntity(_ownerGroup);
                return true;
            }
            return false;
        }

        #endregion
    }
}
