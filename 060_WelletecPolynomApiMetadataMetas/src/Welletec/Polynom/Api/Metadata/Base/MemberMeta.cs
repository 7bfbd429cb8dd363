/*
 * The base for every member meta. It holds the owner, name, kind flags and a byte index, and turns
 * the index into a single-bit mask. For members owned by an interface, the ClassMeta overloads
 * translate the index through that class's interface mapping.
 */
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Metadata.Base
{
    public class MemberMeta
    {
        public MemberMeta(ClassifierMeta classifier, int index, string name, MemberTypes types)
        {
            Classifier = classifier;
            Name = name;
            Types = types;
            Index = (byte)index;
        }

        public ClassifierMeta Classifier { get; set; }

        public string Name { get; }

        public MemberTypes Types { get; }

        public byte Index { get; }

        public ushort Uid { get; set; }

        /// <summary>
        /// One bit per index; for example, index 5 gives 32.
        /// </summary>
        public ulong Mask => GetMask(Index);

        public ulong GetMask(ClassMeta classMeta)
        {
            if (Classifier is ClassMeta)
            {
                return GetMask(Index);
            }

            // For an interface member, the class's mapped index is used. For example, interface
            // index 62 mapped to 63 gives 1 << 63, and an unmapped member gets index 0.
            return GetMask(GetIndex(classMeta));
        }

        public byte GetIndex(ClassMeta classMeta)
        {
            if (Classifier is ClassMeta)
            {
                return Index;
            }

            return classMeta.GetIndex(Classifier as IInterfaceMeta, this);
        }

        private ulong GetMask(byte index)
        {
            return (ulong)1 << index;
        }

        public bool Match(byte index)
        {
            return Index == index;
        }

        public bool Match(ClassMeta classMeta, byte index)
        {
            var interfaceMeta = Classifier as IInterfaceMeta;
            // Always false for members owned by a class, since only interface members have a
            // mapping to look up.
            return interfaceMeta != null && classMeta.GetIndex(interfaceMeta, this) == index;
        }

        public override string ToString()
        {
            return $"\"{Classifier.GetType().Name}.{Name}\" [{Index}] {Types}";
        }
    }
}
