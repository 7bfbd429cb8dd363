/*
 * Builds an update package that carries changes to access rights. The package class wraps a
 * serializable body that owns six nested dictionaries. Five of the package's properties read and
 * write straight through to the body, so anything stored through the package lives in the body.
 * The constructor attaches a fresh body whose collections all start empty. Each change is stored
 * as a RightChangeData, pairing a right with a change type. Link rights use LinkRightChangeData,
 * which is immutable and compares by value.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Session;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    /// <summary>
    /// Пакет обновлений прав доступа на объекты.
    /// </summary>
    public class AccessControlUpdatePackage : UpdatePackage
    {
        #region Constructors
        /// <summary>
        /// Создает пакет обновления прав доступа на объекты.
        /// </summary>
        /// <param name="ownerId">Id создателя пакета.</param>
        /// <param name="sessionId">Id сессии-создателя пакета.</param>
        /// <param name="concurrencyMode">Режим работы для пакета.</param>
        /// <param name="id">Id пакета.</param>
        public AccessControlUpdatePackage(Guid id, Guid ownerId, Guid sessionId, ConcurrencyMode concurrencyMode) :
            base(id, ownerId, sessionId, concurrencyMode)
        {
            // The body must be attached here, because Body and every rights property cast and read
            // base.Body. A new package therefore starts with all collections empty rather than
            // null.
            SetBody(new AccessControlUpdatePackageBody());
        }
        #endregion

        /// <summary>
        /// Пакет пустой или нет.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                // Emptiness requires the base check plus all five exposed collections to have no
                // keys. The body's LinkRights dictionary is not part of this check. A key with an
                // empty inner dictionary still counts as non-empty.
                return base.IsEmpty && Rights.Count == 0 && DefaultRights.Count == 0 && MemberRights.Count == 0 &&
                       DefaultMemberRights.Count == 0 && SourceLinkRights.Count == 0;
            }
        }

        /// <summary>
        /// The new modifier hides the base Body with a typed view. The cast holds only while
        /// base.Body is the AccessControlUpdatePackageBody set in the constructor.
        /// </summary>
        public new AccessControlUpdatePackageBody Body => (AccessControlUpdatePackageBody) base.Body;

        /// <summary>
        /// The nesting runs object identifier, then a short key, then an int key, down to one
        /// change. For example, Rights[obj][1][5] holds a single RightChangeData.
        /// </summary>
        public System.Collections.Generic.Dictionary<Common.Identificable.CoreObjectIdentifier, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, RightChangeData>>> Rights
        {
            get => Body.Rights;
            set => Body.Rights = value;
        }

        /// <summary>
        /// This has the same shape as Rights, with an extra Guid level between the short and int
        /// keys.
        /// </summary>
        public System.Collections.Generic.Dictionary<Common.Identificable.CoreObjectIdentifier, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.Dictionary<int, RightChangeData>>>> SourceLinkRights
        {
              get => Body.SourceLinkRights;
              set => Body.SourceLinkRights = value;
        }

        /// <summary>
        /// This mirrors Rights without the object identifier level, so entries are not tied to a
        /// particular object.
        /// </summary>
        public System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, RightChangeData>> DefaultRights
        {
            get => Body.DefaultRights;
            set => Body.DefaultRights = value;
        }

        /// <summary>
        /// This has the same shape as Rights, with a string-keyed level under the int key.
        /// </summary>
        public System.Collections.Generic.Dictionary<Common.Identificable.CoreObjectIdentifier, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, RightChangeData>>>> MemberRights
        {
            get => Body.MemberRights;
            set => Body.MemberRights = value;
        }

        public System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, RightChangeData>>> DefaultMemberRights
        {
            get => Body.DefaultMemberRights;
            set => Body.DefaultMemberRights = value;
        }
    }

    [Serializable]
    public struct RightChangeData
    {
        /// <summary>
        /// The fields are public and mutable on a struct, so a value read from a dictionary is a
        /// copy. Edits must be written back into the dictionary to take effect.
        /// </summary>
        public Right                Right;
        public RightChangeType      Type;

        public RightChangeData(Right right, RightChangeType type)
        {
            Right = right;
            Type = type;
        }
    }

    [Serializable]
    public struct LinkRightChangeData : IEquatable<LinkRightChangeData>
    {
        /// <summary>
        /// Read-only fields make each value immutable once constructed, which keeps equality and
        /// hash results stable.
        /// </summary>
        public readonly LinkRight Right;
        public readonly RightChangeType Type;
        
        public LinkRightChangeData(LinkRight right, RightChangeType type)
        {
            Right = right;
            Type = type;
        }
        
#region IEquatable elements
        public static bool operator ==(LinkRightChangeData larg, LinkRightChangeData rarg)
        {
            // The static object.Equals compares the rights through LinkRight's own Equals, while
            // Type is compared as an enum value.
            return Equals(larg.Right, rarg.Right) && larg.Type == rarg.Type;
        }
        public static bool operator !=(LinkRightChangeData lobj, LinkRightChangeData robj)
        {
            // This parses as (lobj == robj) == false, so it is the exact negation of the equality
            // operator.
            return lobj == robj == false;
        }
        #endregion

        #region Overrides
        
        public bool Equals(LinkRightChangeData other)
        {
            return Equals(Right, other.Right) && Type == other.Type;
        }

        public override bool Equals(object obj)
        {
            if(obj is null) return false;
            // The pattern match unboxes a LinkRightChangeData. Any other type gives false, so
            // mixed-type comparisons never throw.
            if(obj is LinkRightChangeData right) return Equals(right);
            return false;
        }

        public override int GetHashCode()
        {
            // The hash multiplies the right's hash by 397 and XORs in the type's integer value. It
            // stays consistent with Equals only while LinkRight's hash agrees with its own
            // equality.
            return (Right.GetHashCode() * 397) ^ (int) Type;
        }
        #endregion
    }

    [Serializable]
    public class AccessControlUpdatePackageBody : IUpdatePackageBody
    {
        #region Constructors
        public AccessControlUpdatePackageBody()
        {
            Version = "1.0.0.0";
            Rights = new System.Collections.Generic.Dictionary<Common.Identificable.CoreObjectIdentifier, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, RightChangeData>>>();
            MemberRights = new System.Collections.Generic.Dictionary<Common.Identificable.CoreObjectIdentifier, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, RightChangeData>>>>();
            DefaultRights = new System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, RightChangeData>>();
            DefaultMemberRights = new System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, RightChangeData>>>();
            SourceLinkRights = new System.Collections.Generic.Dictionary<Common.Identificable.CoreObjectIdentifier, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.Dictionary<int, RightChangeData>>>>();
            LinkRights = new System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.Dictionary<Guid, LinkRightChangeData>>();
        }
        #endregion

        #region Свойства
        public string Version { get; set; }        
        
        public System.Collections.Generic.Dictionary<Common.Identificable.CoreObjectIdentifier, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, RightChangeData>>>
                Rights { get; set; }

        public System.Collections.Generic.Dictionary<Common.Identificable.CoreObjectIdentifier, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.Dictionary<int, RightChangeData>>>>
                SourceLinkRights { get; set; }

        /// <summary>
        /// Keyed by two Guids down to a LinkRightChangeData. Unlike the other collections, it is
        /// reachable only through the body, not through the package.
        /// </summary>
        public System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.Dictionary<Guid, LinkRightChangeData>> LinkRights { get; set; }
        
        public System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, RightChangeData>>
                DefaultRights { get; set; }
        
        public System.Collections.Generic.Dictionary<Common.Identificable.CoreObjectIdentifier, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, RightChangeData>>>>
                MemberRights { get; set; }
        
        public System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, RightChangeData>>>
                DefaultMemberRights { get; set; } 
        #endregion
    }
}
