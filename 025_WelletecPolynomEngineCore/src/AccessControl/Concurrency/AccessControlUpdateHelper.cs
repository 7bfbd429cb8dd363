/*
 * Applies a batch of access-right changes from an update package to an access-control repository.
 * Update holds the repository's write lock and freezes its subscriptions manager for the whole
 * batch. It then hands each section of the package to a private method that walks that section's
 * nested dictionaries and turns every entry into a Set or Remove call on the repository. The five
 * sections are applied in a fixed order: object rights, default rights, member rights, default
 * member rights, then source-link rights. Any failure, including one from taking the lock, is
 * rethrown wrapped in ApplyChangeDataException.
 */
using System;
using System.Collections.Generic;

using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Exceptions;

namespace Welletec.Polynom.Engine.Core.AccessControl.Concurrency
{
    internal class AccessControlUpdateHelper
    {
        #region Constructors
        
        /// <summary>
        /// Stores the repository as given, with no null check. A null repository only fails later,
        /// when Update receives a non-empty package, and that failure is wrapped like any other.
        /// </summary>
        public AccessControlUpdateHelper(AccessControlRepository repository)
        {
            Repository = repository;
        }
        
        #endregion
        
        #region Properties
        
        public AccessControlRepository Repository { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing, and takes no lock, when the package is null or IsEmpty is true. Changes
        /// already made to the repository before an exception stay in place, because the catch only
        /// wraps the error.
        /// </summary>
        public void Update(AccessControlUpdatePackage package)
        {
            try
            {
                if (package != null && !package.IsEmpty)
                {
                    // The lock is taken before freezing and released after unfreezing, so the
                    // nested finally blocks undo the two steps in reverse order even when a change
                    // throws.
                    Repository.EnterWriteLock();
                    try
                    {
                        // Freezing spans all five sections, so the subscriptions manager is
                        // unfrozen once, after the whole batch, not after each right.
                        Repository.SubscriptionsManager.Freeze();
                        try
                        {
                            ApplyChangeRights(package.Rights);
                            ApplyChangeDefaultRights(package.DefaultRights);

                            ApplyChangeMemberRights(package.MemberRights);
                            ApplyChangeDefaultMemberRights(package.DefaultMemberRights);
                            
                            ApplyChangeSourceLinkRights(package.SourceLinkRights);
                        }
                        finally
                        {
                            Repository.SubscriptionsManager.Unfreeze();
                        }
                    }
                    finally
                    {
                        Repository.ExitWriteLock();
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception from the block leaves Update as ApplyChangeDataException, with
                // the original as its argument. This includes exceptions from the lock and from a
                // foreach reaching a null nested dictionary.
                throw new ApplyChangeDataException(e);
            }
        }

        #endregion
        
        #region PrivateMethods
        
        /// <summary>
        /// Walks subject, then type id, then member id, and combines the type and member ids into
        /// the object identifier. Example: rights[S][3][42] with Type Update and Right R calls
        /// SetRight(S, Create(3, 42), R). Create and Update are handled the same way, and any other
        /// change type falls through the switch with no effect.
        /// </summary>
        private void ApplyChangeRights(Dictionary<Common.Identificable.CoreObjectIdentifier, Dictionary<short, Dictionary<int, RightChangeData>>> rights)
        {
            foreach (KeyValuePair<Common.Identificable.CoreObjectIdentifier, Dictionary<short, Dictionary<int, RightChangeData>>> i0 in rights)
            {
                Common.Identificable.CoreObjectIdentifier subject = i0.Key;
                foreach (KeyValuePair<short, Dictionary<int, RightChangeData>> i1 in i0.Value)
                {
                    short typeId = i1.Key;
                    foreach (KeyValuePair<int, RightChangeData> i2 in i1.Value)
                    {
                        int memberId = i2.Key;
                        RightChangeData d = i2.Value;
                        Common.Identificable.CoreObjectIdentifier obj = Common.Identificable.CoreObjectIdentifier.Create(typeId, memberId);
                        switch (d.Type)
                        {
                            case RightChangeType.Create:
                            case RightChangeType.Update:
                                Repository.SetRight(subject, obj, d.Right);
                                break;
                                
                            // Delete ignores d.Right and removes the subject's right on the
                            // object.
                            case RightChangeType.Delete:
                                Repository.RemoveRight(subject, obj);
                                break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Same walk as ApplyChangeRights without a subject level: each (type id, member id) pair
        /// names an object whose default right is set or removed.
        /// </summary>
        private void ApplyChangeDefaultRights(Dictionary<Int16, Dictionary<Int32, RightChangeData>> rights)
        {
            foreach (KeyValuePair<Int16, Dictionary<Int32, RightChangeData>> i0 in rights)
            {
                Int16 typeId = i0.Key;
                foreach (KeyValuePair<Int32, RightChangeData> i1 in i0.Value)
                {
                    Int32 memberId = i1.Key;
                    RightChangeData d = i1.Value;
                    switch (d.Type)
                    {
                        case RightChangeType.Create:
                        case RightChangeType.Update:
                            Repository.SetDefaultRight(Common.Identificable.CoreObjectIdentifier.Create(typeId, memberId), d.Right);
                            break;
                            
                        case RightChangeType.Delete:
                            // The second argument is passed as false for every deletion made here.
                            Repository.RemoveDefaultRight(Common.Identificable.CoreObjectIdentifier.Create(typeId, memberId), false);
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a fourth level keyed by a string, which is passed unchanged to the repository
        /// beside the object identifier built from the type and member ids. Example:
        /// rights[S][2][10]["x"] with Type Create and Right R calls SetMemberRight(S, Create(2,
        /// 10), "x", R).
        /// </summary>
        private void ApplyChangeMemberRights(
            Dictionary<Common.Identificable.CoreObjectIdentifier, Dictionary<Int16, Dictionary<Int32, Dictionary<String, RightChangeData>>>> rights)
        {
            foreach (KeyValuePair<Common.Identificable.CoreObjectIdentifier, Dictionary<Int16, Dictionary<Int32, Dictionary<String, RightChangeData>>>> i0 in rights)
            {
                Common.Identificable.CoreObjectIdentifier subject = i0.Key;
                foreach (KeyValuePair<Int16, Dictionary<Int32, Dictionary<String, RightChangeData>>> i1 in i0.Value)
                {
                    Int16 typeId = i1.Key;
                    foreach (KeyValuePair<Int32, Dictionary<String, RightChangeData>> i2 in i1.Value)
                    {
                        Int32 memberId = i2.Key;
                        foreach (KeyValuePair<String, RightChangeData> i3 in i2.Value)
                        {
                            String automatedObject = i3.Key;
                            RightChangeData d = i3.Value;
                            switch (d.Type)
                            {
                                case RightChangeType.Create:
                                case RightChangeType.Update:
                                    Repository.SetMemberRight(subject, Common.Identificable.CoreObjectIdentifier.Create(typeId, memberId), automatedObject,
                                        d.Right);
                                    break;
                                    
                                case RightChangeType.Delete:
                                    Repository.RemoveMemberRight(subject, Common.Identificable.CoreObjectIdentifier.Create(typeId, memberId), automatedObject);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Default counterpart of ApplyChangeMemberRights. There is no subject, the keys are type
        /// id, member id and the string, and it splits Create/Update from Delete the same way.
        /// </summary>
        private void ApplyChangeDefaultMemberRights(Dictionary<Int16, Dictionary<Int32, Dictionary<String, RightChangeData>>> rights)
        {
            foreach (KeyValuePair<Int16, Dictionary<Int32, Dictionary<String, RightChangeData>>> i0 in rights)
            {
                Int16 typeId = i0.Key;
                foreach (KeyValuePair<Int32, Dictionary<String, RightChangeData>> i1 in i0.Value)
                {
                    Int32 memberId = i1.Key;
                    foreach (KeyValuePair<String, RightChangeData> i2 in i1.Value)
                    {
                        String automatedObject = i2.Key;
                        RightChangeData d = i2.Value;
                        switch (d.Type)
                        {
                            case RightChangeType.Create:
                            case RightChangeType.Update:
                                Repository.SetDefaultMemberRight(
                                    Common.Identificable.CoreObjectIdentifier.Create(typeId, memberId), automatedObject, d.Right);
                                break;
                                
                            case RightChangeType.Delete:
                                Repository.RemoveDefaultMemberRight(
                                    Common.Identificable.CoreObjectIdentifier.Create(typeId, memberId), automatedObject);
                                break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Key order differs from the member-right sections: subject, type id, then a Guid tag, and
        /// only then member id. The object identifier is built from the outer type id and the inner
        /// member id, and the tag is passed separately. Example: rights[S][4][G][8] with Type
        /// Delete calls RemoveSourceLinkRight(S, Create(4, 8), G).
        /// </summary>
        private void ApplyChangeSourceLinkRights(
            Dictionary<Common.Identificable.CoreObjectIdentifier, Dictionary<Int16, Dictionary<Guid, Dictionary<Int32, RightChangeData>>>> rights)
        {
            foreach (KeyValuePair<Common.Identificable.CoreObjectIdentifier, Dictionary<Int16, Dictionary<Guid, Dictionary<Int32, RightChangeData>>>> i0 in rights)
            {
                Common.Identificable.CoreObjectIdentifier subject = i0.Key;
                foreach (KeyValuePair<Int16, Dictionary<Guid, Dictionary<Int32, RightChangeData>>> i1 in i0.Value)
                {
                    Int16 typeId = i1.Key;
                    foreach (KeyValuePair<Guid, Dictionary<Int32, RightChangeData>> i2 in i1.Value)
                    {
                        Guid tag = i2.Key;
                        foreach (KeyValuePair<Int32, RightChangeData> i3 in i2.Value)
                        {
                            Int32 memberId = i3.Key;
                            RightChangeData d = i3.Value;
                            Common.Identificable.CoreObjectIdentifier obj = Common.Identificable.CoreObjectIdentifier.Create(typeId, memberId);
                            switch (d.Type)
                            {
                                case RightChangeType.Create:
                                case RightChangeType.Update:
                                    Repository.SetSourceLinkRight(subject, obj, tag, d.Right);
                                    break;
                                    
                                case RightChangeType.Delete:
                                    Repository.RemoveSourceLinkRight(subject, obj, tag);
                                    break;
                            }
                        }
                    }
                }
            }
        }
        
        #endregion
    }
}
