/*
 * Holds a multiplicity as Low and High bounds, with int.MaxValue standing for "many", and keeps a
 * text form such as "1..*" in the evented Value property. Setting the text or calling Change
 * parses and validates the bounds and then stores the canonical text. A ValueChange handler on the
 * evented property re-parses whatever text it holds, which keeps Low and High in line with
 * EvpValue.
 */
using System;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal class MultiplicityType : Element, IMultiplicityType
    {
        /// <summary>
        /// Stands for "*" in either bound.
        /// </summary>
        public static readonly int Many = int.MaxValue;

        // Many value string, should not coincide with int.MaxValue
        private const string ManyValueString = "*";

        // "Value - Many value separator
        private const string ManyValueSeparator = "..";

        public readonly EventedProperty<string> EvpValue;

        #region IMultiplicityType Members

        public int Low { get; set; }

        public int High { get; set; }

        /// <summary>
        /// Constant value for "many" multiplicity value
        /// </summary>
        public int ManyValue
        {
            get { return Many; }
        }

        public string Value
        {
            get
            {
                return EvpValue.Value;
            }
            set
            {
                ChangeValue(value);
                EvpValue.Value = AsString();
            }
        }

        #endregion        

        #region Constructors

        public MultiplicityType(IModel model, int low, int high)
            : base(model)
        {
            // The handler is attached before the first SetValue.
            EvpValue = new EventedProperty<string>(this, "Value");
            EvpValue.ValueChange += OnValueValueChange;

            Check(low, high);
            Low = low;
            High = high;

            EvpValue.SetValue(AsString());
        }

        #endregion
        
        /// <summary>
        /// Rejects a negative bound or High less than Low, with the same error in each case. Many
        /// counts as the largest value, so (1, Many) is valid.
        /// </summary>
        private static void Check(int low, int high)
        {
            // Low is 0...* or positive integer
            if (low < 0)
            {
                throw new InvalidOperation(string.Format(ErrorStrings.InvalidMultiplicity, low, high));
            }
            // High is 0...* or positive integer
            if (high < 0)
            {
                throw new InvalidOperation(string.Format(ErrorStrings.InvalidMultiplicity, low, high));
            }
            // High >= Low
            if (high < low)
            {
                throw new InvalidOperation(string.Format(ErrorStrings.InvalidMultiplicity, low, high));
            }
        }

        private void Assign(int low, int high)
        {
            Check(low, high);
            Low = low;
            High = high;
        }

        /// <summary>
        /// Examples: (0,Many) gives "*", (3,3) gives "3", (1,Many) gives "1..*", (2,5) gives
        /// "2..5". When both bounds are Many, Low equals High, so the result is "*".
        /// </summary>
        private string AsString()
        {
            if (IsLowZero() && IsHighMany())
            {
                return ManyValueString;
            }
            string lowItem = IsLowMany() ? ManyValueString : Low.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (Low == High)
            {
                return lowItem;
            }
            string highItem = IsHighMany() ? ManyValueString : High.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return lowItem + ManyValueSeparator + highItem;
        }

        public override string ToString()
        {
            return AsString();
        }
        
        public void Change(int low, int high)
        {
            Assign(low, high);
            EvpValue.Value = AsString();
        }

        /// <summary>
        /// Splitting on the separator's characters turns "1..*" into ["1","","*"], so the upper
        /// bound sits at index 2 and a three-part result means a range. A single value such as "3"
        /// gives one part, so High = Low = 3. Input that is not a number makes int.Parse throw.
        /// Bounds are assigned without touching EvpValue, so callers store the text themselves.
        /// </summary>
        private void ChangeValue(string mlt)
        {
            if (mlt == null)
            {
                throw new InvalidArgument("mlt");
            }
            if (mlt == ManyValueString)
            {
                // Exactly "*" means 0..many.
                Change(0, Many);
                return;
            }
            string[] items = mlt.Split(ManyValueSeparator.ToCharArray());
            int low = items[0] == ManyValueString ? Many : int.Parse(items[0]);
            int high = items.Length == 3
                              ? items[2] == ManyValueString ? Many : int.Parse(items[2])
                              : low;
            Assign(low, high);
        }

        /// <summary>
        /// The stored text is the canonical form, not the input; for example, "0..*" becomes "*".
        /// </summary>
        public void Change(string mlt)
        {
            ChangeValue(mlt);
            EvpValue.Value = AsString();
        }

        #region IMultiplicityType Members

        public bool IsLowZero()
        {
            return Low == 0;
        }

        public bool IsLowOne()
        {
            return Low == 1;
        }

        public bool IsLowMany()
        {
            return Low == Many;
        }

        public bool IsHighOne()
        {
            return High == 1;
        }

        public bool IsHighMany()
        {
            return High == Many;
        }

        #endregion

        /// <summary>
        /// Empty on purpose, so a multiplicity cannot be deleted on its own.
        /// </summary>
        public override void Delete()
        {
            // Delete is not possible. Method must be overriden anyway.
        }

        /// <summary>
        /// Re-reads the bounds from the current text whenever EvpValue raises ValueChange.
        /// </summary>
        protected void OnValueValueChange()
        {
            ChangeValue(EvpValue.Value);
        }
    }
}
