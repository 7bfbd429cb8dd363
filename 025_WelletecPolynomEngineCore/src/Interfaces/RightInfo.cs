using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
    /// <summary>
    ///     Represents information about effective rights for concrete security subject to concrete object.
    /// </summary>
    public class RightInfo
    {
        /// <summary>
        ///     Creates instance of rigth info.
        /// </summary>
        /// <param name="subjectId">Identifier of subject.</param>
        /// <param name="objectId">Identifier of object.</param>
        /// <param name="right">Value of right.</param>
        public RightInfo(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Right right)
        {
            // An object right: the identifier is split into class and object ids and MemberName is
            // empty rather than null.
            SubjectId = subjectId;
            ClassId = objectId.TypeId;
            ObjectId = objectId.ObjectId;
            MemberName = string.Empty;
            Right = right;
            IsDefault = false;
        }

        /// <summary>
        ///     Creates instance of rigth member info.
        /// </summary>
        /// <param name="subjectId">Identifier of subject.</param>
        /// <param name="objectId">Identifier of object.</param>
        /// <param name="memberName">Class member name.</param>
        /// <param name="right">Value of right.</param>
        public RightInfo(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName,
            Right right)
        {
            SubjectId = subjectId;
            ClassId = objectId.TypeId;
            ObjectId = objectId.ObjectId;
            MemberName = memberName;
            Right = right;
            IsDefault = false;
        }

        /// <summary>
        ///     Creates instance of rigth info with empty subject.
        /// </summary>
        /// <param name="objectId">Identifier of object.</param>
        /// <param name="right">Value of right.</param>
        public RightInfo(CoreObjectIdentifier objectId, Right right)
        {
            // An empty SubjectId marks a right not tied to a particular subject.
            SubjectId = CoreObjectIdentifier.Empty;
            ClassId = objectId.TypeId;
            ObjectId = objectId.ObjectId;
            MemberName = string.Empty;
            Right = right;
            IsDefault = false;
        }

        /// <summary>
        ///     Creates instance of rigth member info with empty subject.
        /// </summary>
        /// <param name="objectId">Identifier of object.</param>
        /// <param name="memberName">Class member name.</param>
        /// <param name="right">Value of right.</param>
        public RightInfo(CoreObjectIdentifier objectId, string memberName, Right right)
        {
            SubjectId = CoreObjectIdentifier.Empty;
            ClassId = objectId.TypeId;
            ObjectId = objectId.ObjectId;
            MemberName = memberName;
            Right = right;
            IsDefault = false;
        }

        /// <summary>
        ///     Creates instance of rigth member info with empty subject.
        /// </summary>
        /// <param name="classId">Id of class.</param>
        /// <param name="objectId">Id of object.</param>
        /// <param name="memberName">Class member name.</param>
        /// <param name="right">Value of right.</param>
        public RightInfo(short classId, int objectId, string memberName,
            Right right)
        {
            // Built from raw ids; ClassId is a short and ObjectId an int, matching the identifier
            // parts.
            SubjectId = CoreObjectIdentifier.Empty;
            ClassId = classId;
            ObjectId = objectId;
            MemberName = memberName;
            Right = right;
            IsDefault = false;
        }

        /// <summary>
        ///     Creates instance of rigth member info with empty subject.
        /// </summary>
        /// <param name="classId">Id of class.</param>
        /// <param name="memberName">Class member name.</param>
        /// <param name="right">Value of right.</param>
        public RightInfo(short classId, string memberName, Right right)
        {
            SubjectId = CoreObjectIdentifier.Empty;
            ClassId = classId;
            // An object id of 0 makes this a class-level right covering the member in every object
            // of the class.
            ObjectId = 0;
            MemberName = memberName;
            Right = right;
            IsDefault = false;
        }

        /// <summary>
        ///     Represents identifier of secure object.
        /// </summary>
        public CoreObjectIdentifier Identifier => CoreObjectIdentifier.Create(ClassId, ObjectId);

        /// <summary>
        ///     Subject identifier (user, role, computer, etc.).
        /// </summary>
        public CoreObjectIdentifier SubjectId;

        /// <summary>
        ///     Object class id.
        /// </summary>
        public short ClassId;

        /// <summary>
        ///     Object id.
        /// </summary>
        public int ObjectId;

        /// <summary>
        ///     Class member (link) name.
        /// </summary>
        public string MemberName;

        /// <summary>
        ///     Value of right.
        /// </summary>
        public Right Right;

        /// <summary>
        ///     True, if right is default right, otherwise concrete right.
        /// </summary>
        public bool IsDefault;

        /// <summary>
        ///     Creates empty instance of the <see cref="RightInfo" />.
        /// </summary>
        public RightInfo()
        {
        }
    }
}
