/*
 * Folds another transaction's changers and modified-right entries into this transaction's own.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Helpers;

using System.Collections.Generic;

internal class TransactionMergeHelper(CoreObjectTransaction coreObjectTransaction)
{
	private CoreObjectTransaction _transaction = coreObjectTransaction;

	private ManagedDictionary<short, ManagedSet<int>> ModifiedRight => _transaction.ModifiedRight;

	public void Merge(CoreObjectTransaction otherCoreObjectTransaction)
	{
		using var currentChangers = _transaction.AllChangers;
		using var otherChangers = otherCoreObjectTransaction.AllChangers;
		// Changers from the other transaction are appended to the current set, which is then
		// installed with SetChangers.
		currentChangers.AddRange(otherChangers);

		MergeRightChanged(ModifiedRight, otherCoreObjectTransaction.ModifiedRight);

		_transaction.SetChangers(currentChangers);
	}

	/// <summary>
	/// Example: destination {1:{5}} and source {1:{6}, 2:{7}} give {1:{5,6}, 2:{7}}. A shared key
	/// gets its items added one by one, and a new key gets a set built from the source's items.
	/// </summary>
	private static void MergeRightChanged(ManagedDictionary<short, ManagedSet<int>> destination,
		ManagedDictionary<short, ManagedSet<int>> source)
	{
		foreach (var sourcePair in source)
		{
			if (destination.TryGetValue(sourcePair.Key, out ManagedSet<int>? destinationItems))
			{
				foreach (var sourceItem in sourcePair.Value)
				{
					destinationItems.Add(sourceItem);
				}
			}
			else
			{
				destination.Add(sourcePair.Key, sourcePair.Value.ToManagedSet());
			}
		}
	}
}
