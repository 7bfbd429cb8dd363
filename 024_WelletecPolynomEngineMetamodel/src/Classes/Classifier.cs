/*
 * Keeps a classifier's generalization hierarchy and its redefinable elements consistent.
 * SuperClassifiers holds the direct parents, SubClassifiers holds the back links, and
 * AllSuperClassifiers holds the transitive closure of parents. Own elements in RedefinableElements
 * are merged by name, with redefinition and subsetting, into ThisRedefinableElements. Together
 * with inherited ones they are merged into AllRedefinableElements, which Properties and
 * AllProperties expose as property views. A change to the own elements or to the parents
 * recomputes these sets and cascades to the subclassifiers, closure first, since the element merge
 * reads AllSuperClassifiers.
 */
using System;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;
using Welletec.Polynom.Engine.Metamodel.Undo;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal abstract class Classifier : PackageableElement, IClassifier
    {
        /// <summary>
        /// All redevinable elements including subsetted (Properties + AssociationProperties + AllRedevinableElements.RedevinableElement)
        /// </summary>
        protected readonly ElementCollection<IRedefinableElement> RedefinableElements;
        /// <summary>
        /// Only redevinable elements of this <see cref="Classifier"/>
        /// (can be more than one when one of the redevinable elements redefines others (including subsetted))
        /// </summary>
        protected readonly ElementCollection<IRedefinableElement> ThisRedefinableElements;
        /// <summary>
        /// All redevinable elements of <see cref="Classifier"/> and all super <see cref="Classifier"/>s including subsetted
        /// </summary>
        protected readonly ElementCollection<IRedefinableElement> AllRedefinableElements;
        /// <summary>
        /// All super <see cref="Classifier"/>s
        /// </summary>
        protected readonly ElementCollection<IClassifier> AllSuperClassifiers;

        /// <summary>
        /// Built on the RedefinableElements instance itself, which is readonly and updated in
        /// place, so this view never has to be rebuilt.
        /// </summary>
        private readonly SubsettedCollection<IProperty, IRedefinableElement> _properties;
        /// <summary>
        /// Built on the readonly AllRedefinableElements instance, so it reflects inherited plus own
        /// elements after each recompute.
        /// </summary>
        private readonly SubsettedCollection<IProperty, IRedefinableElement> _allProperties;

        public ElementCollection<IClassifier> SuperClassifiers { get; }

        public ElementCollection<IClassifier> SubClassifiers { get; }

        public ClassifierType Type { get; }

        /// <summary>
        /// <see cref="Property"/>s of this <see cref="Classifier"/> +
        /// <see cref="Property"/>s from <see cref="Association"/>s
        /// </summary>
        public IElementCollection<IProperty> Properties => _properties;

        /// <summary>
        /// All <see cref="Property"/>s of this <see cref="Classifier"/> and all super <see cref="Classifier"/>s +
        /// <see cref="Property"/>s from <see cref="Association"/>s
        /// </summary>
        public IElementCollection<IProperty> AllProperties => _allProperties;

        protected Classifier(IModel model, Guid id, string name, ClassifierType type, ElementKind kind)
            : base(model, id, name, kind)
        {
            Type = type;

            RedefinableElements = new ElementCollection<IRedefinableElement>(model, true);
            // Subscribing here means changes made through AddRedefinableElement or
            // RemoveRedefinableElement trigger RecomputeRedefinableElements without an explicit
            // call.
            RedefinableElements.CollChanged += OnRedefinableElementsChanged;

            ThisRedefinableElements = new ElementCollection<IRedefinableElement>(model, true);
            AllRedefinableElements = new ElementCollection<IRedefinableElement>(model, true);

            SuperClassifiers = new ElementCollection<IClassifier>(model, true);
            AllSuperClassifiers = new ElementCollection<IClassifier>(model, true);
            SubClassifiers = new ElementCollection<IClassifier>(model, true);

            _properties = new SubsettedCollection<IProperty, IRedefinableElement>(RedefinableElements)
            {
                ExternalEventsEnabled = true
            };
            _allProperties = new SubsettedCollection<IProperty, IRedefinableElement>(AllRedefinableElements)
            {
                ExternalEventsEnabled = true
            };
        }

        public void RemovePropertySlots(IProperty property)
        {
            foreach (var instance in Model.GetAllInstances(this))
            {
                // for every instance of this class remove slots having this property
                var slots = instance.Slots;
                // The index advances only when a slot is kept. Executing the command is expected
                // to take the slot out of the list and shift the next one into position i, so
                // incrementing there would skip it.
                for (int i = 0; i < slots.Count;)
                {
                    var slot = slots[i];
                    if (ReferenceEquals(slot.Property, property))
                        ExecuteCommand(new RemoveSlotCommand((InstanceSpecification)instance, slot));
                    else
                        i++;
                }
            }
        }

        /// <summary>
        /// Merges one element into a working set by name. If it redefines a present element with
        /// the same name, it takes that element's place. Otherwise it takes the place of each
        /// present same-named element it subsets. Failing that, it is dropped when a present
        /// element already redefines or subsets it under the same name; else it is appended if
        /// absent. Example: with inherited A present, an own element named A that redefines A
        /// replaces it at A's index, keeping the order.
        /// </summary>
        private static void ApplyRedefinableElement(ElementCollection<IRedefinableElement> redefinableElements, RedefinableElement redefinableElement)
        {
            if (redefinableElement.RedefinedElement != null && redefinableElements.Contains(redefinableElement.RedefinedElement.Id)
                && redefinableElements[redefinableElement.RedefinedElement.Id].Name == redefinableElement.Name)
                redefinableElements[redefinableElements.IndexOf(redefinableElement.RedefinedElement)] = redefinableElement;
            else
            {
                bool isReplaced = false;
                foreach (var subsettedRE in redefinableElement.SubsettedElements)
                {
                    if (redefinableElements.Contains(subsettedRE.Id) &&
                        redefinableElements[subsettedRE.Id].Name == redefinableElement.Name)
                    {
                        redefinableElements[redefinableElements.IndexOf(subsettedRE)] = redefinableElement;
                        isReplaced = true;
                    }
                }

                if(isReplaced)
                    return;


                // Reached only when nothing was replaced; the cast requires every member of the
                // set to be a RedefinableElement.
                foreach (RedefinableElement redef in redefinableElements)
                {
                    if ((redef.RedefinedElement != null &&
                        redef.RedefinedElement.Equals(redefinableElement) && redef.RedefinedElement.Name == redefinableElement.Name) ||
                        (redef.SubsettedElements.Contains(redefinableElement.Id) &&
                         redef.SubsettedElements[redefinableElement.Id].Name == redefinableElement.Name))
                    return;
                }

                if(!redefinableElements.Contains(redefinableElement))
                    redefinableElements.Add(redefinableElement);   
            }
        }

        /// <summary>
        /// Rebuilds both merged sets. Inherited elements go in first; own elements are then merged
        /// among themselves and applied on top, so an own element that redefines or subsets an
        /// inherited one of the same name replaces it.
        /// </summary>
        public void RecomputeRedefinableElements()
        {
            // Scratch set with no model and events off, so building it raises no change events.
            var res = new ElementCollection<IRedefinableElement>(null, true) { EventsEnabled = false };
            // Associations take no inherited elements, only their own.
            if (!(this is Association))
            {
                // Distinct drops elements reached through more than one parent, e.g. when B and C
                // both derive from A.
                foreach (RedefinableElement redef in AllSuperClassifiers.SelectMany(item => ((Classifier)item).AllRedefinableElements).Distinct())
                    ApplyRedefinableElement(res, redef);
            }
            
            var all = new ElementCollection<IRedefinableElement>(null, true) { EventsEnabled = false };
            foreach (RedefinableElement redef in RedefinableElements)
                ApplyRedefinableElement(all, redef);
            foreach (RedefinableElement redef in all)
                ApplyRedefinableElement(res, redef);

            // The live collections are brought to the computed contents through GetAction and
            // ApplyAction rather than replaced, since they are readonly and wrapped by the
            // property views.
            ThisRedefinableElements.ApplyAction(all, ThisRedefinableElements.GetAction(all));
            AllRedefinableElements.ApplyAction(res, AllRedefinableElements.GetAction(res));

            // Subclassifiers merge this classifier's AllRedefinableElements, so they are
            // recomputed only after it has been updated.
            foreach (Classifier item in SubClassifiers)
                item.RecomputeRedefinableElements();
        }

        /// <summary>
        /// Unites each direct parent's closure with the direct parents, relying on the parents'
        /// closures being current, then pushes the change down. Example: C with parent B, whose
        /// closure is {A}, gets {A, B}.
        /// </summary>
        private void RecomputeAllSuperClassifiers()
        {
            var res = new ElementCollection<IClassifier>(null, true);
            res.AddRange(SuperClassifiers.SelectMany(item => ((Classifier)item).AllSuperClassifiers).Distinct().Union(SuperClassifiers));
            AllSuperClassifiers.ApplyAction(res, AllSuperClassifiers.GetAction(res));

            foreach (Classifier item in SubClassifiers)
                item.RecomputeAllSuperClassifiers();
        }

        public void AddSuperClassifier(IClassifier superClassifier, int index = -1)
        {
            // A parent that is already present is ignored, so the back link and the recompute are
            // not repeated.
            if (SuperClassifiers.Contains(superClassifier))
                return;

            SuperClassifiers.AddElement(superClassifier, index);

            ((Classifier)superClassifier).AppendSubClassifier(this);

            // The closure must be recomputed before the element sets, because
            // RecomputeRedefinableElements reads AllSuperClassifiers.
            RecomputeAllSuperClassifiers();
            RecomputeRedefinableElements();
        }

        /// <summary>
        /// Returns -1 if the classifier is not a direct parent. Otherwise it returns the position
        /// the parent held, which AddSuperClassifier accepts as index to put it back in place.
        /// </summary>
        public int RemoveSuperClassifier(IClassifier superClassifier)
        {
            if (!SuperClassifiers.Contains(superClassifier))
                return -1;

            int index = SuperClassifiers.RemoveElement(superClassifier);

            ((Classifier)superClassifier).RemoveSubClassifier(this);

            RecomputeAllSuperClassifiers();
            RecomputeRedefinableElements();
            return index;
        }

        public void AppendSubClassifier(IClassifier subClassifier)
        {
            if (!SubClassifiers.Contains(subClassifier))
                SubClassifiers.Add(subClassifier);
        }

        public void RemoveSubClassifier(IClassifier subClassifier)
        {
            SubClassifiers.Remove(subClassifier);
        }

        public void AddRedefinableElement(IRedefinableElement redefinableElement, int index = -1)
        {
            // Primitive classifiers hold no redefinable elements, so adding to one is ignored, as
            // is adding a duplicate.
            if (Type.IsPrimitive())
                return;

            if (RedefinableElements.Contains(redefinableElement))
                return;

            RedefinableElements.AddElement(redefinableElement, index);
        }

        public int RemoveRedefinableElement(IRedefinableElement redefinableElement)
        {
            // Returns -1 for primitives, else whatever RemoveElement reports.
            if (Type.IsPrimitive())
                return -1;

            return RedefinableElements.RemoveElement(redefinableElement);
        }

        public bool IsKindOf(IClassifier obj)
        {
            // Reflexive: a classifier is a kind of itself and of each transitive parent, but not
            // of its subclassifiers.
            return (Equals(obj) || AllSuperClassifiers.Contains(obj));
        }
        
        protected void OnRedefinableElementsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs eventArgs)
        {
            RecomputeRedefinableElements();
        }
    }
}
