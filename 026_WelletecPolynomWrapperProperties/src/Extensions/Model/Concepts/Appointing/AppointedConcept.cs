/*
 * Wraps an appointed-concept data object for the model layer: the simple flags are read and
 * written straight on the data, while IsDisabled and Position come from lazily created calculated
 * members. IsDisabled is read from the overlapped record that the owning appointer keeps for this
 * entry, and writing it creates or updates that record. Position is this entry's index in the
 * appointer's data list; writing it moves the entry and refreshes the cached positions of its
 * siblings. Changes to the mandatory and inheritable flags are reported to the owning appointer
 * through its recursive change calls. Data member change events are turned into property
 * notifications under the wrapper's own property names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing
{
    /// <summary>
    /// отнесённое понятие.
    /// </summary>
    public class AppointedConcept : ModelObject, IAppointedConcept
    {
        /// <summary>
        /// Taken from the same registry path as MembersFactory when the object is built, and used
        /// only for the two stored collection members below.
        /// </summary>
        private readonly IMembersFactory _collectionWrappersFactory;

        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// Passed by ref to EnsureStoredCollectionMember when CustomizedConceptAppointing is read.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IConceptAppointer>> _customizedConceptAppointingMember;

        private WeakReference<IStoredCollectionMember<IOverlappedAppointedConcept>> _overlappedAppointedConceptDataMember;

        /// <summary>
        /// Null until IsDisabledMember is first read, which builds it.
        /// </summary>
        private ICalculatedMember<bool> _isDisabledMember;

        private ICalculatedMember<int> _positionMember;

        /// <summary>
        /// Read from the registry on each access rather than cached.
        /// </summary>
        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        /// <summary>
        /// Создает обертку для элемента представления понятия.
        /// </summary>
        /// <param name="data">Данные отнесённого понятия.</param>
        /// <param name="registry">Регистратор сущностей для свойств.</param>
        /// <param name="subscriptionsManager">Менеджер подписок.</param>
        public AppointedConcept(IAppointedConceptData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _collectionWrappersFactory = _registry.CommonModelRegistry.MembersFactory;
        }

        /// <summary>
        /// Данные отнесённого понятия.
        /// </summary>
        public new IAppointedConceptData Data => (IAppointedConceptData)base.Data;

        public bool IsMandatory
        {
            get => Data.IsAutoAddToElements;
            // An unchanged value returns early, so the appointer is told only about real changes,
            // and only after the data has been written.
            set
            {
                if (IsMandatory == value)
                {
                    return;
                }

                Data.IsAutoAddToElements = value;
                ConceptAppointer.OnAppointedConceptChangedRecursiveIfInheritable(this);
            }
        }

        /// <summary>
        /// Built on first use from three functions: DeriveIsDisabled computes the value,
        /// SubscribeIsDisabled lists its sources and ReverseDeriveIsDisabled handles writes.
        /// </summary>
        private ICalculatedMember<bool> IsDisabledMember => _isDisabledMember ?? (_isDisabledMember = MembersFactory.CreateCalculatedMember(this, DeriveIsDisabled, "IsDisabled", SubscribeIsDisabled, ReverseDeriveIsDisabled));

        public bool IsDisabled
        {
            get => IsDisabledMember.Value;
            set => IsDisabledMember.Value = value;
        }

        public bool IsInheritable
        {
            get => Data.IsInheritable;
            set
            {
                // The old value is captured first, and BeforeSetValueIsInheritable runs before the
                // write. For true to false, RemoveOverlapped is therefore called while the data
                // still says inheritable, and AfterSetValueIsInheritable then only sends the
                // recursive notification. The value is read back after the write, and the
                // after-step runs only if the stored value really changed.
                var oldValue = IsInheritable;
                Data.IsInheritable = BeforeSetValueIsInheritable(oldValue, value);
                var newValue = IsInheritable;
                if (oldValue != newValue)
                {
                    AfterSetValueIsInheritable(newValue);
                }
            }
        }

        public bool IsPredefined
        {
            get => Data.IsPredefined;
            set => Data.IsPredefined = value;
        }

        /// <summary>
        /// Recomputed from the three flags on each read and never stored.
        /// </summary>
        public AppointedConceptOptions Options => DeriveOptions();

        /// <summary>
        /// No subscription function is passed; sibling positions are refreshed by hand in
        /// ReverseDerivePosition instead.
        /// </summary>
        private ICalculatedMember<int> PositionMember => _positionMember ?? (_positionMember = MembersFactory.CreateCalculatedMember(this, DerivePosition, "Position", null, ReverseDerivePosition));

        public int Position
        {
            get => PositionMember.Value;
            set => PositionMember.Value = value;
        }

        public IConcept Concept
        {
            // Obtained from the concepts factory on each read.
            get => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConcept(Data.Concept);
            // A null value clears the data's concept reference.
            set => Data.Concept = value?.Data;
        }

        /// <summary>
        /// Объект, к которому отнесено понятие.
        /// </summary>
        public IConceptAppointer ConceptAppointer
        {
            get => (IConceptAppointer)_registry.ModelObjectsFactory.Create(Data.ConceptAppointing);
            set => Data.ConceptAppointing = value?.Data;
        }

        /// <summary>
        /// Данные ролей, имеющих право на данное отнесённое понятие.
        /// </summary>
        public IModelCollection<IConceptAppointer> CustomizedConceptAppointing
            => _collectionWrappersFactory
                .EnsureStoredCollectionMember(ref _customizedConceptAppointingMember, Data.CustomizedConceptAppointing, this, "CustomizedConceptAppointing")
                .Collection;

        /// <summary>
        /// A null appointer passes null data to the underlying call.
        /// </summary>
        public IOverlappedAppointedConcept EnsureRoleCustomizedConceptAppointing(IConceptAppointer obj)
            => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateOverlappedAppointedConcept(Data.EnsureRoleCustomizedConceptAppointing(obj?.Data));

        public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IConceptAppointer obj)
            => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateOverlappedAppointedConcept(Data.GetRoleCustomizedConceptAppointing(obj?.Data));

        public bool RemoveRoleCustomizedConceptAppointing(IConceptAppointer obj)
            => Data.RemoveRoleCustomizedConceptAppointing(obj?.Data);

        public IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData
            => _collectionWrappersFactory
                .EnsureStoredCollectionMember(ref _overlappedAppointedConceptDataMember, Data.OverlappedAppointedConceptData, this, "OverlappedAppointedConceptData")
                .Collection;

        public void CompleteCreate()
        {
			// Setting IsMandatory notifies the appointer only if the flag changed. The explicit
			// call after it makes sure a notification is sent even when the entry was already
			// mandatory.
			IsMandatory = true;
			ConceptAppointer.OnAppointedConceptChangedRecursiveIfInheritable(this);
        }

        public void PrepareDelete()
        {
            // Notifies the appointer while the entry still exists, before Delete removes the data.
            ConceptAppointer.OnAppointedConceptChangedRecursiveIfInheritable(this);
        }

        public void Delete()
        {
            Data.PrivateDelete();
        }

        public void SetOptions(AppointedConceptOptions options)
        {
            // Each flag goes through its property setter so that the notifications and overlapped
            // handling still run, in the order mandatory, inheritable, predefined.
            IsMandatory = options.HasFlag(AppointedConceptOptions.AutoAddToElements);
            IsInheritable = options.HasFlag(AppointedConceptOptions.Inheritable);
            IsPredefined = options.HasFlag(AppointedConceptOptions.Predefined);
        }

        private void AfterSetValueIsInheritable(bool value)
        {
            if (value)
            {
                ConceptAppointer.AddOverlapped(this, true);
            }

            ConceptAppointer.OnAppointedConceptChangedRecursive();
        }

        private bool BeforeSetValueIsInheritable(bool oldValue, bool value)
        {
            if (oldValue != value && !value)
            {
                ConceptAppointer.RemoveOverlapped(this, false);
            }

            return value;
        }

        /// <summary>
        /// With no overlapped record for this entry, the value is false.
        /// </summary>
        private bool DeriveIsDisabled() => ConceptAppointer.GetOverlappedAppointedConcept(this)?.IsDisabled ?? false;

        private AppointedConceptOptions DeriveOptions()
        {
            var options = AppointedConceptOptions.None;
            if (IsMandatory)
            {
                options |= AppointedConceptOptions.AutoAddToElements;
            }

            if (IsInheritable)
            {
                options |= AppointedConceptOptions.Inheritable;
            }

            if (IsPredefined)
            {
                options |= AppointedConceptOptions.Predefined;
            }

            return options;
        }

        /// <summary>
        /// Reads the index of this entry in the appointer's data list, so the value moves whenever
        /// that list is reordered.
        /// </summary>
        private int DerivePosition() => ConceptAppointer.AppointedConceptDataIndexOf(this);

        /// <summary>
        /// Returns false when the value is unchanged. Enabling creates the overlapped record if
        /// needed, while disabling only changes a record that already exists.
        /// </summary>
        private bool ReverseDeriveIsDisabled(bool value)
        {
            if (IsDisabled == value)
            {
                return false;
            }

            var overlappedAppointedConceptData = value
                ? ConceptAppointer.EnsureRoleCustomizedAppointedConcept(this)
                : ConceptAppointer.GetOverlappedAppointedConcept(this);
            if (overlappedAppointedConceptData != null)
            {
                overlappedAppointedConceptData.IsDisabled = value;
            }

            return true;
        }

        /// <summary>
        /// Predefined entries cannot be moved. Other targets are clamped so that they never pass
        /// the leading predefined block or the end of the list.
        /// </summary>
        private bool ReverseDerivePosition(int value)
        {
            var conceptAppointer = ConceptAppointer;
            var appointedConcepts = conceptAppointer.AppointedConcepts;

            if (IsPredefined)
            {
                return false;
            }

            // Only the run of predefined entries at the front is counted. For example, with 2
            // leading predefined entries among 5, a target of 0 becomes 2 and a target of 9
            // becomes 4.
            var predefinedCount = appointedConcepts.TakeWhile(t => t.IsPredefined).Count();
            if (value <= predefinedCount)
            {
                value = predefinedCount;
            }
            else
            {
                var count = appointedConcepts.Count;
                if (value >= count)
                {
                    value = count - 1;
                }
            }

            if (Position == value)
            {
                return false;
            }

            // The data list is reordered first, so every index read in the loop below reflects the
            // new order.
            conceptAppointer.AppointedConceptDataMove(Position, value);

            // A snapshot is taken before iterating. Each sibling whose cached position no longer
            // matches its index has the new value written directly and then raises a change event,
            // without going through the reverse derive again.
            foreach (var appointedConcept in appointedConcepts.ToArray())
            {
                var oldPosition = appointedConcept.Position;
                var position = conceptAppointer.AppointedConceptDataIndexOf(appointedConcept);
                if (oldPosition != position)
                {
                    // This cast requires every entry in the appointer's list to be an
                    // AppointedConcept.
                    var positionMember = ((AppointedConcept)appointedConcept).PositionMember;
                    positionMember.SetValueDirect(position);
                    positionMember.OnPropertyChanged();
                }
            }

            // The appointer is told about the move only after the data and all cached positions
            // agree.
            conceptAppointer.MoveAppointedConcept(this);

            return true;
        }

        /// <summary>
        /// Both checks use the current Position, but they are delegated to the concept rather than
        /// to the appointer.
        /// </summary>
        public bool CanMove(Direction direction) => Concept.AppointedConceptDataCanMove(Position, direction);

        public bool Move(Direction direction) => Concept.AppointedConceptDataMove(Position, direction);

        /// <summary>
        /// The value is recalculated when the overlapped collection changes, and also when the
        /// IsDisabled flag of this entry's existing record changes.
        /// </summary>
        private IList<IPublisher> SubscribeIsDisabled()
        {
            var result = new List<IPublisher>
            {
                new MemberProxy(this, "OverlappedAppointedConceptData", default(SubscriptionMode))
            };

            var overlappedAppointedConceptData = ConceptAppointer.GetOverlappedAppointedConcept(this);
            if (overlappedAppointedConceptData != null)
            {
                result.Add(new MemberProxy(overlappedAppointedConceptData, "IsDisabled", default(SubscriptionMode)));
            }

            return result;
        }

        public override void SignAllDerived()
        {
            base.SignAllDerived();

            // Reading IsDisabledMember here creates it if needed and starts its subscription.
            IsDisabledMember.SubscribeValue();
        }

        /// <summary>
        /// Maps data member names to wrapper property names, for example IsAutoAddToElements to
        /// IsMandatory and ConceptAppointing to ConceptAppointer. Other names are handled only by
        /// the base class.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case "IsAutoAddToElements":
                    OnPropertyChanged("IsMandatory");
                    break;
                case "IsInheritable":
                    OnPropertyChanged("IsInheritable");
                    break;
                case "IsPredefined":
                    OnPropertyChanged("IsPredefined");
                    break;
                case "Concept":
                    OnPropertyChanged("Concept");
                    break;
                case "ConceptAppointing":
                    OnPropertyChanged("ConceptAppointer");
                    break;
            }
        }

        /// <summary>
        /// Reads Concept.Name, which resolves the concept through the factory.
        /// </summary>
        public override string ToString() => $"- native: {Concept.Name} [{Options}]";
    }
}
