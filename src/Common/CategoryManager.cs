/*
 * Parses the category list from the "Category" JSON text the first time CategoryList is read, then
 * returns the cached static list on later reads.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Common {
    public class CategoryManager : SingletonMonoBehaviour<CategoryManager> {
        private static List<Category> _dataList;

        public static List<Category> CategoryList {
            get {
                return _dataList ?? (_dataList = JsonUtility.FromJson<CategoryDataList>(JsonLoader.GetJsonText("Category")).list);
            }
        }
    }
}
