/*
 * Builds a per-tree table that tells the classification tree filter which object classes it may
 * match and, for each filter option, which member names to compare against. The constructor fills
 * the table once from the flags of the given tree, so two trees with different flags get different
 * sets of filterable classes. Some classes are added for every tree, and others only when a flag
 * or a combination of flags is set. The overridden property hands out this table, and the
 * overridden method lists the three options that can be offered, regardless of which classes were
 * added.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView
{
    /// <summary>
    /// Фильтр для <see cref="ClassificationTree"/>.
    /// </summary>
    public class ClassificationTreeFilter : CoreVirtualTreeFilter
    {
        /// <summary>
        /// Outer key is the runtime class of a tree node's data, inner key is the filter option,
        /// and the list holds the member names read for that option. It is filled only in the
        /// constructor; the reference is readonly but the dictionaries themselves stay mutable.
        /// </summary>
        private readonly Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> _supportedTypesWithFilteringMemberNames;

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="modelRegistry">база знаний свойств.</param>
        /// <param name="tree">класс дерева.</param>
        public ClassificationTreeFilter(IPropertiesModelRegistry modelRegistry, ClassificationTree tree)
            : base(modelRegistry, tree)
        {
            // The entry for AllStandardReferencesData is created with the table itself, so it is
            // present for every tree, and it supports only the Name option.
            _supportedTypesWithFilteringMemberNames = new()
            {
                {
                    AllStandardReferencesData.RunTimeClass(),
                    new Dictionary<TreeFilterOptions, IList<string>>
                    {
                        {
                            TreeFilterOptions.Name,
                            new List<string>
                            {
                                "Name"
                            }
                        }
                    }
                }
            };

            // Element nodes become filterable only when the tree shows elements; they can then be
            // matched by Name and Description.
            if (tree.Elements)
            {
                // Dictionary.Add throws if the key is already present, so each class may be added
                // only once on any path through these branches, or construction fails.
                _supportedTypesWithFilteringMemberNames.Add(
                    ElementData.RunTimeClass(),
                    new Dictionary<TreeFilterOptions, IList<string>>
                    {
                        {
                            TreeFilterOptions.Name,
                            new List<string>
                            {
                                "Name"
                            }
                        },
                        {
                            TreeFilterOptions.Description,
                            new List<string>
                            {
                                "Description"
                            }
                        }
                    });
            }

            // Any one of the three flags opens this branch. For example, OnlyEntries true with
            // DocumentCatalog false still makes document catalogs filterable by Name.
            if (tree.DocumentCatalog || tree.OnlyEntries || tree.OnlyDocumentCatalog)
            {
                _supportedTypesWithFilteringMemberNames.Add(
                    DocumentCatalogData.RunTimeClass(),
                    new Dictionary<TreeFilterOptions, IList<string>>
                    {
                        {
                            TreeFilterOptions.Name,
                            new List<string>
                            {
                                "Name"
                            }
                        }
                    });

                // Documents is checked only inside the document-catalog branch. A tree with
                // Documents true but none of the three catalog flags set gets no DocumentData
                // entry.
                if (tree.Documents)
                {
                    _supportedTypesWithFilteringMemberNames.Add(
                        DocumentData.RunTimeClass(),
                        new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            {
                                TreeFilterOptions.Name,
                                new List<string>
                                {
                                    "Name"
                                }
                            },
                            {
                                TreeFilterOptions.Description,
                                new List<string>
                                {
                                    "Description"
                                }
                            }
                        });
                    // File nodes need Files, Documents and at least one of the catalog flags. With
                    // Files true and Documents false, FileData stays out of the table.
                    if (tree.Files)
                    {
                        _supportedTypesWithFilteringMemberNames.Add(
                            FileData.RunTimeClass(),
                            new Dictionary<TreeFilterOptions, IList<string>>
                            {
                                {
                                    TreeFilterOptions.Name,
                                    new List<string>
                                    {
                                        "Name"
                                    }
                                },
                                {
                                    TreeFilterOptions.Description,
                                    new List<string>
                                    {
                                        "Description"
                                    }
                                }
                            });
                    }
                }
            }

            // OnlyDocumentCatalog shuts out viewpoints, viewpoint catalogs, catalogs and groups.
            // The same flag also opens the document-catalog branch above, so such a tree keeps the
            // document-related classes and loses these.
            if (!tree.OnlyDocumentCatalog)
            {
                // Viewpoints can be matched by Name and Description, but only when the tree shows
                // them and is not limited to the document catalog.
                if (tree.Viewpoints)
                {
                    _supportedTypesWithFilteringMemberNames.Add(
                        ViewpointData.RunTimeClass(),
                        new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            {
                                TreeFilterOptions.Name,
                                new List<string>
                                {
                                    "Name"
                                }
                            },
                            {
                                TreeFilterOptions.Description,
                                new List<string>
                                {
                                    "Description"
                                }
                            }
                        });
                }
                // One flag adds two classes: viewpoint catalogs filter by Name only, and viewpoint
                // groups filter by Name and Description.
                if (tree.ViewpointCatalog)
                {
                    _supportedTypesWithFilteringMemberNames.Add(
                        ViewpointCatalogData.RunTimeClass(),
                        new Dictionary<TreeFilterOptions, IList<string>>
                        {
                            {
                                TreeFilterOptions.Name,
                                new List<string>
                                {
                                    "Name"
                                }
                            }
                        });
                    _supportedTypesWithFilteringMemberNames.Add(
                       ViewpointGroupData.RunTimeClass(),
                       new Dictionary<TreeFilterOptions, IList<string>>
                       {
                            {
                                TreeFilterOptions.Name,
                                new List<string>
                                {
                                   "Name"
                                }
                            },
                           {
                                TreeFilterOptions.Description,
                                new List<string>
                                {
                                  "Description"
                                }
                            }
                       });
                }

                // Catalogs are added whenever the tree is not limited to the document catalog,
                // without any further flag. Along with groups and document groups, they are among
                // the classes that accept the ClassId option.
                _supportedTypesWithFilteringMemberNames.Add(
                    CatalogData.RunTimeClass(),
                    new Dictionary<TreeFilterOptions, IList<string>>
                    {
                        {
                            TreeFilterOptions.Name,
                            new List<string>
                            {
                                "Name"
                            }
                        },
                        {
                            TreeFilterOptions.Description,
                            new List<string>
                            {
                                "Description"
                            }
                        },
                        {
                            TreeFilterOptions.ClassId,
                            new List<string>
                            {
                                "ClassId"
                            }
                        }
                    }
                );

                // Groups follow the same rule as catalogs and support the same three options,
                // including ClassId.
                _supportedTypesWithFilteringMemberNames.Add(
                    GroupData.RunTimeClass(),
                    new Dictionary<TreeFilterOptions, IList<string>>
                    {
                        {
                            TreeFilterOptions.Name,
                            new List<string>
                            {
                                "Name"
                            }
                        },
                        {
                            TreeFilterOptions.Description,
                            new List<string>
                            {
                                "Description"
                            }
                        },
                        {
                            TreeFilterOptions.ClassId,
                            new List<string>
                            {
                                "ClassId"
                            }
                        }
                    });
            }



            // From here on, entries are added for every tree, whatever its flags. References can
            // be matched by Name and Description.
            _supportedTypesWithFilteringMemberNames.Add(
                    ReferenceData.RunTimeClass(),
                    new Dictionary<TreeFilterOptions, IList<string>>
                    {
                        {
                            TreeFilterOptions.Name,
                            new List<string>
                            {
                                "Name"
                            }
                        },
                        {
                            TreeFilterOptions.Description,
                            new List<string>
                            {
                                "Description"
                            }
                        }
                    });


             // Document groups are added even when the document-catalog branch was skipped. They
             // support Name, Description and ClassId.
             _supportedTypesWithFilteringMemberNames.Add(
                    DocumentGroupData.RunTimeClass(),
                    new Dictionary<TreeFilterOptions, IList<string>>
                    {
                        {
                            TreeFilterOptions.Name,
                            new List<string>
                            {
                                "Name"
                            }
                        },
                        {
                            TreeFilterOptions.Description,
                            new List<string>
                            {
                                "Description"
                            }
                        },
                        {
                            TreeFilterOptions.ClassId,
                            new List<string>
                            {
                                "ClassId"
                            }
                        }
                    }
                );


             // Multi-catalogued items are always filterable, but only by Name.
             _supportedTypesWithFilteringMemberNames.Add(
                    MultiCatalogedItemData.RunTimeClass(),
                    new Dictionary<TreeFilterOptions, IList<string>>
                    {
                        {
                            TreeFilterOptions.Name,
                            new List<string>
                            {
                                "Name"
                            }
                        }
                    });
        }

        /// <summary>
        /// Список свойств для фильтрации по классу.
        /// </summary>
        public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames
        {
            // Returns the field itself, not a copy, so any change a caller makes to the
            // dictionaries is seen by every later read.
            get
            {
                return _supportedTypesWithFilteringMemberNames;
            }
        }

        /// <inheritdoc/>
        public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions()
        {
            // A new list is built on each call and does not depend on the tree's flags. Offering
            // an option does not mean every class supports it; for example,
            // AllStandardReferencesData, DocumentCatalogData, ViewpointCatalogData and
            // MultiCatalogedItemData map only Name, and ClassId is mapped only for catalogs,
            // groups and document groups.
            return new List<TreeFilterOptions>
            {
                TreeFilterOptions.Name,
                TreeFilterOptions.Description,
                TreeFilterOptions.ClassId
            };
        }
    }
}
