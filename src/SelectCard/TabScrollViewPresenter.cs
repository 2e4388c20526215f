/*
 * Builds the horizontal tab strip from CategoryModel.Categories. Each added non-null category gets
 * a TabItem prefab with a CategoryItemPresenter, and a reset destroys all tabs. Start sizes the
 * grid cells to a width that AppConfig derives from the canvas. Each CategoryModel update then
 * scrolls so the selected tab is centred, using the category count, the canvas width and the cell
 * width.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using Unity.Linq;
using Common;

namespace SelectCard
{
    /// <summary>
    /// 上部に表示される最下位カテゴリ選択ScrollView
    /// </summary>
    public class TabScrollViewPresenter : MonoBehaviour
    {
        private GameObject _content;
        private RectTransform _canvasRectTransform;
        private GridLayoutGroup _contentGridLayoutGroup;
        private ScrollRect _scrollRect;

        private void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();

            // Depends on a scene object named Canvas; GameObject.Find returns null if there is
            // none.
            _canvasRectTransform = GameObject.Find("Canvas").GetComponent<RectTransform>();
            _content = this.gameObject.Descendants().Where(x => x.name == "Content").First();
            _contentGridLayoutGroup = _content.GetComponent<GridLayoutGroup>();

            CategoryModel.Categories.ObserveAdd().Subscribe(e =>
            {
                CreateTabItem(e.Index, e.Value);
            }).AddTo(this);

            CategoryModel.Categories.ObserveReset().Subscribe(_ =>
            {
                ResetTabItems();
            }).AddTo(this);

            CategoryModel.UpdateObservable.Subscribe(_ =>
            {
                UpdateToSelectedTab();
            }).AddTo(this);
        }

        private void Start()
        {
            UpdateTabItemWidth();
        }

        private void CreateTabItem(int index, Category category)
        {
            // Null entries get no tab, so there can be fewer tab children than categories.
            if(category == null) { return; }

            GameObject instObj = Instantiate(Resources.Load<GameObject>("Prefabs/TabItem"));
            // AddComponent runs the presenter's Awake here, so its Category subscription already
            // exists when the value is set below and fills in the label and icon.
            instObj.AddComponent<CategoryItemPresenter>();

            instObj.transform.SetParent(_content.transform);
            instObj.transform.localScale = Vector3.one;

            var categoryItemPresenter = instObj.GetComponent<CategoryItemPresenter>();
            categoryItemPresenter.Category.Value = category;
        }

        private void ResetTabItems()
        {
            // ToList copies the children, because DestroyImmediate changes the child list
            // mid-loop.
            foreach (Transform child in _content.transform.Cast<Transform>().ToList())
            {
                DestroyImmediate(child.gameObject);
            }
        }

        private void UpdateTabItemWidth()
        {
            // Only the width changes; the cell height from the prefab is kept.
            _contentGridLayoutGroup.cellSize = new Vector2(AppConfig.TabWidth(_canvasRectTransform), _contentGridLayoutGroup.cellSize.y);
        }

        private void UpdateToSelectedTab()
        {
            int numberOfCategory = CategoryModel.Categories.Count;
            float screenWidth = _canvasRectTransform.rect.width;
            float cellSizeX = _contentGridLayoutGroup.cellSize.x;
            // If the selection is not in the list, IndexOf passes -1 to the centring helper.
            _scrollRect.horizontalNormalizedPosition = ScrollRectUtils.CenterNormalizedPosition(numberOfCategory, screenWidth, cellSizeX, CategoryModel.Categories.IndexOf(CategoryModel.SelectedCategory.Value));
        }
    }
}
