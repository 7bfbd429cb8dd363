/*
 * Turns query rows of object id, member name and right value into Right entries held in
 * dictionaries keyed by member name, either grouped per object id or flat for a single set of
 * rows. For each key, the first row seen wins and later duplicates are skipped. Member names are
 * interned before use as keys, and every reader opened here is closed when reading ends.
 */
using Welletec.Polynom.Common.Internator;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers
{
	internal abstract class MemberRightMapperAbstract : RightMapperAbstract
	{
		protected MemberRightMapperAbstract(StorageBuilder storageBuilder, AccessControlRepository accessControlRepository) : base(storageBuilder, accessControlRepository)
		{
		}

		/// <summary>
		/// Creates an object's inner dictionary the first time its id appears. Returns true only
		/// when the member name is new for that object, so rows (5,"Name",3) then (5,"Name",1)
		/// leave collection[5]["Name"] holding 3.
		/// </summary>
		protected bool AddMemberRightCollection(int objectId, string memberName, Right right, ref Dictionary<int, Dictionary<string, Right>> collection)
		{
			Dictionary<string, Right> objectCollection;
			if (!collection.TryGetValue(objectId, out objectCollection))
			{
				objectCollection = new Dictionary<string, Right>();
				collection.Add(objectId, objectCollection);
			}
			if (!objectCollection.ContainsKey(memberName))
			{
				objectCollection.Add(memberName, right);
				return true;
			}
			return false;
		}

		protected void ReadMemberRights(IQuery query, Dictionary<int, Dictionary<string, Right>> collection)
		{
			using (IDataReader reader = query.ExecuteReader())
			{
				ReadMemberRights(reader, collection);
			}
		}

		protected void ReadMemberRights(IDataReader reader, Dictionary<int, Dictionary<string, Right>> collection)
		{
			// Column positions are looked up once before the loop, and GetOrdinal throws if a
			// column is absent.
			int scObjectIdIdx = reader.GetOrdinal(AccessControlStorageBuilder.ScObjectId);
			int scMemberNameIdx = reader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);
			int scValueIdx = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);
			while (reader.Read())
			{
				int objectId = Driver.ConvertToInt32(reader[scObjectIdIdx]);
				string memberName = StringInternator.Instance.Add(Convert.ToString(reader[scMemberNameIdx]));
				int rightValue = Convert.ToInt32(reader[scValueIdx]);
				Right right = new Right(rightValue);
				AddMemberRightCollection(objectId, memberName, right, ref collection);
			}
		}

		/// <summary>
		/// Reads no object id column, and converts the value only for member names not already in
		/// the collection.
		/// </summary>
		protected void ReadMemberRights(IQuery query, Dictionary<string, Right> collection)
		{
			IDataReader reader = null;
			try
			{
				reader = query.ExecuteReader();
				int scMemberNameIdx = reader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);
				int scValueIdx = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);
				while (reader.Read())
				{
					string memberName = StringInternator.Instance.Add(Convert.ToString(reader[scMemberNameIdx]));
					if (!collection.ContainsKey(memberName))
					{
						int rightValue = Convert.ToInt32(reader[scValueIdx]);
						Right right = new Right(rightValue);
						collection.Add(memberName, right);
					}
				}
			}
			finally
			{
				// The null check covers ExecuteReader throwing before reader is assigned.
				reader?.Close();
			}
		}
	}
}
