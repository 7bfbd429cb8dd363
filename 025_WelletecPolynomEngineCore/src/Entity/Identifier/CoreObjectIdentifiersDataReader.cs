/*
 * Streams a list of CoreObjectIdentifier values into a bulk copy as two-column rows: object id
 * first, then type id. SetData resets the cursor, installs the list and reopens the reader. Each
 * Read advances the cursor and fills CurrentRecord. When the list runs out, Read closes the
 * reader, which drops the list, so SetData must be called again before any further reading.
 */
using Welletec.Polynom.Tools.Log;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Identifier
{
    #region Using Directives

    using Orm.DbContext;
    using System;

    #endregion

    internal class CoreObjectIdentifiersDataReader : BulkCopyReader
    {
        #region Fields

        /// <summary>
        /// Starts at -1 so that the first increment in NextDataByObjectIds lands on element 0.
        /// </summary>
        protected int IndexByObjectIds = -1;

        #endregion

        #region Constructors

        public CoreObjectIdentifiersDataReader(ITable table)
            : base(table)
        {
            ;
        }

        #endregion

        #region Properties

        protected IReadOnlyList<CoreObjectIdentifier> Data { get; private set; }
        public override int Count => Data?.Count ?? 0;

        #endregion

        #region Methods

        public void Reset()
        {
            Data = null;

            IndexByObjectIds = -1;
        }

        public override void SetData(object data)
        {
            Reset();
            // The cast throws for any other list type. A null list passes, and then Count is 0 and
            // the first Read returns false.
            Data = (IReadOnlyList<CoreObjectIdentifier>)data;
            IsClosed = false;
        }

        private bool NextDataByObjectIds()
        {
            // The cursor moves before the bounds check, so a cursor already past the end only
            // keeps growing while Data is null or exhausted.
            IndexByObjectIds++;
            if (Data != null && IndexByObjectIds < Data.Count)
            {
                var objectKey = Data[IndexByObjectIds];
                CurrentRecord[0] = objectKey.ObjectId;
                CurrentRecord[1] = objectKey.TypeId;
                return true;
            }

            return false;
        }

        public override bool Read()
        {
            try
            {
                if (NextDataByObjectIds())
                    return true;

                // Reaching the end closes the reader; Close also clears Data and rewinds the
                // cursor.
                Close();
                return false;
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown unchanged.
                Logger.Current.Error(ex);
                throw;
            }
        }

        public override void Close()
        {
            this.IsClosed = true;
            this.Reset();
        }

        public override void Dispose()
        {
            Data = null;
        }

        #endregion
    }
}
