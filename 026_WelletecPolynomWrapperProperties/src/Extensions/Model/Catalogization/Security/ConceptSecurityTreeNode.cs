/*
 * Builds a tree of concepts ordered by their subtype relation and turns it into a map from each
 * concept to the rights of its concept security. The root node holds a null Concept. InsertInTree
 * pushes each concept down to the deepest node it is a subtype of, and groups siblings that share
 * an ancestor under a node for that ancestor. CalculateRights then walks the tree depth first and
 * records, for each concept, the rights of the security whose SecurityConcept is that concept.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <inheritdoc/>
    public class ConceptSecurityTreeNode: IConceptSecurityTreeNode
    {
        /// <summary>
        /// Создать экземпляр класса <see cref="ConceptSecurityTreeNode"/>.
        /// </summary>
        /// <param name="concept">Концепт, хранимый в узле.</param>
        public ConceptSecurityTreeNode(IConcept concept)
        {
            Concept = concept;
        }

        /// <summary>
        /// Концепт, хранимый в узле.
        /// </summary>
        public IConcept Concept { get; }

        /// <summary>
        /// Потомки данного узла.
        /// </summary>
        public List<IConceptSecurityTreeNode> Children { get; } 
            = new List<IConceptSecurityTreeNode>();
        
        /// <summary>
        /// Вставить концепт в дерево.
        /// </summary>
        /// <param name="concept">Концепт.</param>
        public void InsertInTree(IConcept concept)
        {
            // Step 1: if the concept is a subtype of an existing child, insertion continues inside
            // that child, and the remaining steps are skipped.
            foreach (var child in Children)
            {
                if (concept.IsSubFor(child.Concept))
                {
                    child.InsertInTree(concept);
                    return;
                }
            }

            IConceptSecurityTreeNode commonSubGraphForConcept = null;
            // Step 2: look for a child whose topmost ancestor below this node is the same as the
            // concept's. If several children match, the last one is used.
            foreach (var child in Children)
            {
                var conceptHierarchyRoot = GetRootConceptOfSubhierarchy(child.Concept);
                var securityConceptHierarchyRoot = GetRootConceptOfSubhierarchy(concept);
                if (Equals(conceptHierarchyRoot, securityConceptHierarchyRoot))
                {
                    commonSubGraphForConcept = child;
                }
            }

            if (commonSubGraphForConcept != null)
            {
                // Создаем узел, которые объединяет концепт и неопределенный тип концепта из узла,
                // который не участвует в иерархии подтипов.
                var rootNode = new ConceptSecurityTreeNode(GetRootConceptOfSubhierarchy(concept));
                // Example: children are [C1], and C1 and C2 both derive from R without either
                // deriving from the other. C1 is replaced by a new R node holding C1 and C2.
                rootNode.Children.Add(commonSubGraphForConcept);
                rootNode.Children.Add(new ConceptSecurityTreeNode(concept));
                Children.Remove(commonSubGraphForConcept);
                Children.Add(rootNode);
                return;
            }

            if (Concept == null)
            {
                // Для корня возможно ситуация, когда правило для наследника выше правил для супертипа.
                // В таком случае нужно перевесить его на отдельный узел-родитель.
                var rootConcept = GetRootConceptOfSubhierarchy(concept);
                if (rootConcept != concept)
                {
                    var rootrNode = new ConceptSecurityTreeNode(rootConcept);
                    Children.Add(rootrNode);
                    rootrNode.Children.Add(new ConceptSecurityTreeNode(concept));
                    return;
                }  
            }

            // Step 4: the concept becomes the single top node and adopts all existing children
            // when every child is its subtype. With no children, this simply adds it.
            var mustBeTopNode = true;
            if (Children.Count > 0)
            {
                foreach (var child in Children)
                {
                    if (!(child.Concept.IsSubFor(concept)))
                    {
                        mustBeTopNode = false;
                    }
                }
            }

            if (mustBeTopNode)
            {
                var topNode = new ConceptSecurityTreeNode(concept);
                topNode.Children.AddRange(Children);
                Children.Clear();
                Children.Add(topNode);
                return;
            }

            // Step 5: otherwise the concept is added as a sibling of the existing children.
            Children.Add(new ConceptSecurityTreeNode(concept));
        }

        /// <inheritdoc />
        public Dictionary<IConcept, List<IStructureConceptRight>> CalculateRights(IList<IStructureConceptSecurity> securities)
        {
            // Order matters: a child's own entry is added before its descendants' entries, and a
            // key that is already present is never overwritten, so the first rights found for a
            // concept are the ones kept.
            var rights = new Dictionary<IConcept, List<IStructureConceptRight>>();
            foreach (var child in Children)
            {
                var childRights = child.CalculateRights(securities);
                // Securities are matched to the child's concept with ==. A child without a
                // matching security contributes only its descendants' entries.
                var security = securities.FirstOrDefault(security => security.SecurityConcept == child.Concept);
                List<IStructureConceptRight> currentTreeRights = new List<IStructureConceptRight>();
                if (security != null)
                {
                    currentTreeRights.AddRange(security.Rights);
                    rights.Add(child.Concept, currentTreeRights);
                }
                
                foreach (var childRight in childRights)
                {
                    if (!rights.ContainsKey(childRight.Key)) rights.Add(childRight.Key, childRight.Value);
                }
            }

            return rights;
        }

        /// <summary>
        /// Follows SuperConcept links upward until the parent is this node's concept, and returns
        /// the last concept before it; at the root, with a null Concept, that is the concept with
        /// no super concept. Example: D derives from C, which derives from B, and this node holds
        /// B. D moves to C, C's super concept is B, so C is returned.
        /// </summary>
        private IConcept GetRootConceptOfSubhierarchy(IConcept concept)
        {
            if (concept == Concept) return concept;

            var device = concept;
            while (device.SuperConcept != Concept)
            {
                device = device.SuperConcept;
            }

            return device;
        }

        // Отдать концепт с более сильным правилом. firstRight и secondRight имеют родительско-дочернее отношение.
        private IStructureConceptRight GetRightWithMaxSeverity(IStructureConceptRight firstRight, IStructureConceptRight secondRight)
        {
            // ReadWrite is compared first and Read second, and firstRight wins a tie. Example: if
            // first.ReadWrite is false and second.ReadWrite is true, firstRight, the one without
            // the right, is returned.
            if (ReadWriteRightIsMoreSeverity(firstRight, secondRight)) return firstRight;
            if (ReadWriteRightIsMoreSeverity(secondRight, firstRight)) return secondRight;

            if (ReadRightIsMoreSeverity(firstRight, secondRight)) return firstRight;
            if (ReadRightIsMoreSeverity(secondRight, firstRight)) return secondRight;

            return firstRight;
        }

        private static bool ReadWriteRightIsMoreSeverity(IStructureConceptRight sourceConditionRight, IStructureConceptRight targetConditionRight)
        {
            // True when the source lacks ReadWrite and the target has it; ReadRightIsMoreSeverity
            // below does the same for Read.
            return !(sourceConditionRight.ReadWrite) && targetConditionRight.ReadWrite;
        }
        
        private static bool ReadRightIsMoreSeverity(IStructureConceptRight sourceConditionRight, IStructureConceptRight targetConditionRight)
        {
            return !(sourceConditionRight.Read) && targetConditionRight.Read;
        }
    }
}
