/*
 * Newtonsoft.Json models of a category tree. CategoryTree adds the marketplaces and the root node
 * to BaseCategoryTree, and each CategoryTreeNode holds its category, its level, a leaf flag and
 * its children, so the tree nests to any depth. When a node's JSON omits childCategoryTreeNodes,
 * that list stays null, so code that walks the tree must check it before recursing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Common.eBayRestApiModels
{
    /// <summary>
    /// A whole category tree from the Taxonomy API: its root node, whose children hold the
    /// categories level by level.
    /// </summary>
    public class CategoryTree : BaseCategoryTree
    {
        [JsonProperty("applicableMarketplaceIds")]
        public List<string> ApplicableMarketplaceIds { get; set; }

        [JsonProperty("rootCategoryNode")]
        public CategoryTreeNode RootCategoryNode { get; set; }
    }

    public class CategoryTreeNode
    {
        [JsonProperty("category")]
        public Category Category { get; set; }

        [JsonProperty("categoryTreeNodeLevel")]
        public int CategoryTreeNodeLevel { get; set; }

        [JsonProperty("leafCategoryTreeNode")]
        public bool LeafCategoryTreeNode { get; set; }

        [JsonProperty("childCategoryTreeNodes")]
        public List<CategoryTreeNode> ChildCategoryTreeNodes { get; set; }
    }

    public class Category
    {
        [JsonProperty("categoryId")]
        public string CategoryId { get; set; }

        [JsonProperty("categoryName")]
        public string CategoryName { get; set; }
    }
}
