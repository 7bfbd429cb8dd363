/*
 * Packs the auto, read and write permission flags into one byte as bits 1, 2 and 4. The setters
 * keep the rule that write implies read: granting write also grants read, and revoking read also
 * revokes write. Granting read or revoking write leaves the other flag alone. Create returns all
 * three flags set, which is value 7.
 */
using System;
namespace Welletec.Polynom.Engine.Concurrency.Package
{
    [Serializable]
    public struct Right
    {
        private const byte Auto = 1;
        private const byte Read = 2;
        private const byte Write = 4;

        public byte Value;

        public void Clear()
        {
            Value = 0;
            CloseAccess();
        }

        private bool Has(byte flag)
        {
            return (Value & flag) == flag;
        }

        private void Set(byte flag)
        {
            Value |= flag;
        }

        private void Reset(byte flag)
        {
            Value &= (byte)~flag;
        }

        /// <summary>
        /// Truncates the int to its low byte without checking the unused bits: new Right(258) gives
        /// Value 2, which is read only.
        /// </summary>
        public Right(int value)
        {
            Value = (byte)value;
        }

        /// <summary>
        /// The flags are applied in the order auto, read, write. Because write implies read, new
        /// Right(false, true) still yields read and write, Value 6.
        /// </summary>
        public Right(bool read, bool write, bool auto = false)
        {
            Value = 0;
            IsAuto = auto;
            IsRead = read;
            IsWrite = write;
        }

        #region Properties

        public bool IsAuto
        {
            get { return Has(Auto); }
            set
            {
                if (value) Set(Auto);
                else Reset(Auto);
            }
        }

        public bool IsRead
        {
            get { return Has(Read); }
            set
            {
                if (value)
                {
                    Set(Read);
                }
                else
                {
                    Reset(Read);
                    Reset(Write);
                }
            }
        }

        public bool IsWrite
        {
            get { return Has(Write); }
            set
            {
                if (value)
                {
                    Set(Read);
                    Set(Write);
                }
                else
                {
                    Reset(Write);
                }
            }
        }

        #endregion

        /// <summary>
        /// Sets read and write without touching auto, so 0 becomes 6 and 1 becomes 7.
        /// </summary>
        public void FullAccess()
        {
            Set(Read);
            Set(Write);
        }

        /// <summary>
        /// Clears read and write but keeps the auto flag; for example, 7 becomes 1.
        /// </summary>
        public void CloseAccess()
        {
            Reset(Read);
            Reset(Write);
        }

        public static Right Create()
        {
            return new Right(true, true, true);
        }
    }
}
