/*
 * Holds one node of a category tree read from the API and converts it between JSON and this object
 * model. CreateFromApiResponse walks the "results" array and passes each element to ToTaxonomyObj,
 * which recurses into "children" so a whole subtree becomes nested Taxonomy arrays. The integer
 * lists "children_ids" and "full_path_taxonomy_ids" are kept on the object as comma-joined
 * strings, and GetAsJson splits them back into integer arrays while also recursing through
 * Children. GetAsJson writes only id, level, name, parent, parent_id, path and category_id plus
 * the three list keys, so Description, Source_finder and Version do not appear in its output.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Common.DataObject;

namespace EtsyAPIManager.Model
{
    public class Taxonomy : BaseDOType
    {

        private int _id;
        public int Id { get { return _id; } set { SetNotifyingProperty(ref _id, value); } }

        private int _level;
        public int Level { get { return _level; } set { SetNotifyingProperty(ref _level, value); } }

        private string _name;
        public string Name { get { return _name; } set { SetNotifyingProperty(ref _name, value); } }
        private string _description;
        public string Description { get { return _description; } set { SetNotifyingProperty(ref _description, value); } }

        private string _parent;
        public string Parent { get { return _parent; } set { SetNotifyingProperty(ref _parent, value); } }
        private int? _parent_id;
        public int? Parent_id { get { return _parent_id; } set { SetNotifyingProperty(ref _parent_id, value); } }

        private string _path;
        public string Path { get { return _path; } set { SetNotifyingProperty(ref _path, value); } }
        private int _category_id;
        public int Category_id { get { return _category_id; } set { SetNotifyingProperty(ref _category_id, value); } }

        /// <summary>
        /// Child nodes parsed from "children"; this stays null when the source array is empty, and
        /// GetAsJson then writes no "children" key.
        /// </summary>
        private Taxonomy[] _children;
        public Taxonomy[] Children { get { return _children; } set { SetNotifyingProperty(ref _children, value); } }

        /// <summary>
        /// Comma-separated child ids: JSON [3,7,12] is stored as "3,7,12", and the value stays null
        /// when the source array is empty.
        /// </summary>
        private string _children_ids;
        public string Children_ids { get { return _children_ids; } set { SetNotifyingProperty(ref _children_ids, value); } }

        private string _full_path_taxonomy_ids;
        public string Full_path_taxonomy_ids { get { return _full_path_taxonomy_ids; } set { SetNotifyingProperty(ref _full_path_taxonomy_ids, value); } }

        private string _source_finder;
        public string Source_finder { get { return _source_finder; } set { SetNotifyingProperty(ref _source_finder, value); } }

        private string _version;
        public string Version { get { return _version; } set { SetNotifyingProperty(ref _version, value); } }


        /// <summary>
        /// Transform data to a JOBject
        /// </summary>
        /// <returns></returns>
        public JObject GetAsJson()
        {
            // Parent_id is nullable, so a node without a parent yields a JSON null under
            // "parent_id" rather than a missing key.
            JObject obj = new JObject { { "id", Id }, { "level", Level }, { "name", Name }, { "parent", Parent }, { "parent_id", Parent_id }, { "path", Path }, { "category_id", Category_id } };

            #region children
            // Each child is serialized by this same method, so the whole subtree is emitted
            // depth-first in Children order.
            if ((Children != null) && (Children.Length > 0))
            {
                JArray jsonChildren = new JArray();
                foreach (var child in Children)
                {
                    JObject jsonChild = child.GetAsJson();
                    jsonChildren.Add(jsonChild);
                }
                obj["children"] = jsonChildren;
            }
            #endregion
            #region Children_ids
            if ((Children_ids != null) && (Children_ids.Length > 0))
            {
                // RemoveEmptyEntries skips empty pieces, so "3,,7" becomes [3,7]; every remaining
                // piece must parse as an Int32 for Convert.ToInt32 to succeed.
                string[] children_ids = Children_ids.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                JArray jsonChildrenIds = new JArray();
                foreach (var child in children_ids)
                {
                    jsonChildrenIds.Add(Convert.ToInt32(child));
                }
                obj["children_ids"] = jsonChildrenIds;
            }
            #endregion
            #region Full path Taxonomy Ids
            if ((Full_path_taxonomy_ids != null) && (Full_path_taxonomy_ids.Length > 0))
            {
                string[] full_path_ids = Full_path_taxonomy_ids.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                JArray jsonFullPathIds = new JArray();
                foreach (var id in full_path_ids)
                {
                    jsonFullPathIds.Add(Convert.ToInt32(id));
                }
                obj["full_path_taxonomy_ids"] = jsonFullPathIds;
            }
            #endregion

            return obj;
        }


        /// <summary>
        /// Trasform JObject objects from API to Taxonomy array
        /// </summary>
        /// <param name="apiResponse"></param>
        /// <returns></returns>
        public static Taxonomy[] CreateFromApiResponse(JObject apiResponse)
        {
            // A null response gives null rather than an empty array, so callers must check for it.
            if (apiResponse == null)
            {
                return null;
            }

            var taxonomyList = new List<Taxonomy>();
            foreach (var taxonomyObj in (JArray)apiResponse["results"])
            {
                Taxonomy taxonomy = ToTaxonomyObj((JObject)taxonomyObj);
                taxonomyList.Add(taxonomy);
            }
            return taxonomyList.ToArray();
        }


        /// <summary>
        /// Builds one node from its JSON object and, through the recursive call on each "children"
        /// element, every node beneath it.
        /// </summary>
        private static Taxonomy ToTaxonomyObj(JObject taxonomyObj)
        {
            Taxonomy item = new Taxonomy
            {
                Id = (int)taxonomyObj["id"],
                Name = (string)taxonomyObj["name"],
                Description = (string)taxonomyObj["description"],
                Path = (string)taxonomyObj["path"],
                Level = (int)taxonomyObj["level"],
                Parent = (string)taxonomyObj["parent"],
                Parent_id = (int?)taxonomyObj["parent_id"],
                Category_id = (int)taxonomyObj["category_id"],
                Source_finder = (string)taxonomyObj["source_finder"],
                Version = (string)taxonomyObj["version"],
            };

            #region Children ids
            var jsonChildrenIds = (JArray)taxonomyObj["children_ids"];
            if (jsonChildrenIds.Count > 0)
            {
                item.Children_ids = string.Empty;
                // The comma counter tracks how many ids are already appended, so the separator
                // goes only between ids: for [3,7] the first pass writes "3" and the second ",7",
                // giving "3,7".
                var comma = 0;
                foreach (var jsonId in jsonChildrenIds)
                {
                    var id = (int)jsonId;
                    if (comma > 0)
                    {
                        item.Children_ids += ",";
                    }
                    item.Children_ids += id.ToString();
                    comma++;
                }
            }
            #endregion
            #region Children
            var jsonChildren = (JArray)taxonomyObj["children"];
            var childrenCount = jsonChildren.Count;
            if (childrenCount > 0)
            {
                // The array is sized to the JSON count and filled by index s, so children keep the
                // order they had in the response.
                item.Children = new Taxonomy[childrenCount];
                var s = 0;
                foreach (JObject childObj in jsonChildren)
                {
                    item.Children[s++] = ToTaxonomyObj(childObj);
                }
            }
            #endregion
            #region Full path Taxonomy Ids
            var jsonFullPathIds = (JArray)taxonomyObj["full_path_taxonomy_ids"];
            if (jsonFullPathIds.Count > 0)
            {
                // This uses the same joining as the children ids: a node with path [1,5,9] stores
                // "1,5,9", which GetAsJson splits back into that integer array.
                item.Full_path_taxonomy_ids = string.Empty;
                var comma = 0;
                foreach (var jsonId in jsonFullPathIds)
                {
                    var id = (int)jsonId;
                    if (comma > 0)
                    {
                        item.Full_path_taxonomy_ids += ",";
                    }
                    item.Full_path_taxonomy_ids += id.ToString();
                    comma++;
                }
            }
            #endregion

            return item;
        }//ToTaxonomyObj
    }
}
