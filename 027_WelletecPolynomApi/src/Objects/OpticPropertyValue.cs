/*
 * OpticPropertyValue is the client-side view of a stored optic property value with six read-only
 * double components. Each getter resolves through RequestData against its backing field, which
 * SetValue fills by metadata index. Byte encoding and ordering are delegated to OpticValueTools.
 * Equality goes through OpticPropertyValueData.EqualData, the same helper used by both the typed
 * Equals and the inherited InnerEquals.
 */
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Collections;
using System;
using Welletec.Polynom.Api.Metadata.Metas;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;


namespace Welletec.Polynom.Api.Objects
{
    internal class OpticPropertyValue : PropertyValue, IOpticPropertyValue, IEquatable<OpticPropertyValue>
    {
        
        
        /// <summary>
        /// The six doubles hold whatever SetValue last stored for each component and stay at 0
        /// until then.
        /// </summary>
        private double _ambient;
        
        private double _diffuse;
        
        private double _emission;
        
        private double _shininess;
        
        private double _specularity;
        
        private double _transparency;
        
        public OpticPropertyValue(ApiObjectMeta apiObjectMeta, int objectId) : 
                base(apiObjectMeta, objectId)
        {
        }
        
        public double Ambient
        {
            get
            {
                return RequestData<double>(Meta.Meta.OpticPropertyValue.Ambient, ref this._ambient);
            }
        }
        
        public double Diffuse
        {
            get
            {
                return RequestData<double>(Meta.Meta.OpticPropertyValue.Diffuse, ref this._diffuse);
            }
        }
        
        public double Emission
        {
            get
            {
                return RequestData<double>(Meta.Meta.OpticPropertyValue.Emission, ref this._emission);
            }
        }
        
        public double Shininess
        {
            get
            {
                return RequestData<double>(Meta.Meta.OpticPropertyValue.Shininess, ref this._shininess);
            }
        }
        
        public double Specularity
        {
            get
            {
                return RequestData<double>(Meta.Meta.OpticPropertyValue.Specularity, ref this._specularity);
            }
        }
        
        public double Transparency
        {
            get
            {
                return RequestData<double>(Meta.Meta.OpticPropertyValue.Transparency, ref this._transparency);
            }
        }
        
        /// <summary>
        /// The snapshot is built from the public getters rather than the raw fields, so each
        /// component goes through RequestData. The result carries this value's Definition, not a
        /// new one.
        /// </summary>
        public override IPropertyValueData ToValueData()
        {
            return new OpticPropertyValueData(this.Definition, Ambient, Diffuse, Emission, Shininess, Specularity, Transparency);
        }

        /// <summary>
        /// The base class gets the first claim on the index. Each component field is written only
        /// here, and each cast unboxes exactly, so a boxed float or int arriving for a component
        /// throws InvalidCastException. Unmatched indices return false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.Meta.OpticPropertyValue.Ambient.Match(index))
            {
                this._ambient = ((double)(value));
                return true;
            }

            if (Meta.Meta.OpticPropertyValue.Diffuse.Match(index))
            {
                this._diffuse = ((double)(value));
                return true;
            }

            if (Meta.Meta.OpticPropertyValue.Emission.Match(index))
            {
                this._emission = ((double)(value));
                return true;
            }

            if (Meta.Meta.OpticPropertyValue.Shininess.Match(index))
            {
                this._shininess = ((double)(value));
                return true;
            }

            if (Meta.Meta.OpticPropertyValue.Specularity.Match(index))
            {
                this._specularity = ((double)(value));
                return true;
            }

            if (Meta.Meta.OpticPropertyValue.Transparency.Match(index))
            {
                this._transparency = ((double)(value));
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// A null other gives false without calling EqualData. Otherwise the result is exactly what
        /// EqualData returns for the two objects.
        /// </summary>
        public bool Equals(OpticPropertyValue other)
        {
            return ((other != null) 
                        && OpticPropertyValueData.EqualData(this, other));
        }
        
        public override byte[] ToBytes()
        {
            // The byte form produced here is the same kind of input that the definition hashes
            // through ToBytes when it serializes optic data.
            return global::Welletec.Polynom.Common.Values.Optic.OpticValueTools.GetBytes(this);
        }
        
        protected override bool InnerEquals(IPropertyValueData other)
        {
            // A non-optic argument reaches EqualData as null through the as cast instead of
            // throwing at this point.
            return OpticPropertyValueData.EqualData(this, (other as IOpticPropertyValueData));
        }
        
        protected override int InnerCompare(object other)
        {
            // other must implement IOpticValue; anything else throws InvalidCastException before
            // OpticValueTools.Compare runs.
            return global::Welletec.Polynom.Common.Values.Optic.OpticValueTools.Compare(this, ((global::Welletec.Polynom.Common.Values.Optic.IOpticValue)(other)));
        }
    }
}
