/*
 * Hands the changes collected by the outermost transaction to BeforeLastCommit handlers. The
 * constructor stores the collections it is given without copying them. TransactionManager passes
 * the transaction's own sets, so handlers see and can change the live data. Only the flags list is
 * newly built for the event.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Transactions;

public class BeforeLastCommitEventArgs : EventArgs
{
    public BeforeLastCommitEventArgs(HashSet<IModelObject> autoModifiedObjectSet, Dictionary<IModelObject, HashSet<IModelObject>> manualModifiedObjectSet, List<ISerialNumberOwner> autoSerialNumberOwners, List<SerialNumberFlags> autoSerialNumberFlags, HashSet<ISerialNumberOwner> manualSerialNumberOwners)
    {
        AutoModifiedObjectSet = autoModifiedObjectSet;
        ManualModifiedObjectSet = manualModifiedObjectSet;
        AutoSerialNumberOwners = autoSerialNumberOwners;
        AutoSerialNumberFlags = autoSerialNumberFlags;
        ManualSerialNumberOwners = manualSerialNumberOwners;
    }

    public HashSet<IModelObject> AutoModifiedObjectSet { get; }

    public Dictionary<IModelObject, HashSet<IModelObject>> ManualModifiedObjectSet { get; }

    public List<ISerialNumberOwner> AutoSerialNumberOwners { get; }

    /// <summary>
    /// TransactionManager builds this in the same order as AutoSerialNumberOwners, so index i holds
    /// the combined flags of owner i.
    /// </summary>
    public List<SerialNumberFlags> AutoSerialNumberFlags { get; }

    public HashSet<ISerialNumberOwner> ManualSerialNumberOwners { get; }
}
