/*
 * Builds and lays out the horizontal tab strip. It clears existing children and spawns a tab item
 * with its presenter for each category added to the shared list. Every grid cell gets a width
 * derived from the canvas. When signalled through UpdateTabPosition, it scrolls so that the
 * selected tab is centered. Tabs are parented in add order, so a tab's sibling index follows its
 * category's position, which the tab presenter relies on.
 */
using System;
using System.Linq;
using Common;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Unity.Linq;

namespace Main
{
    public class TabScrollViewPresenter : MonoBehaviour
    {
        private GameObject _content;
        private RectTransform _canvasRectTransform;
        private GridLayoutGroup _contentGridLayoutGroup;
        private ScrollRect _scrollRect;
        
        private void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();
            _canvasRectTransform = GameObject.Find("Canvas").GetComponent<RectTransform>();
            _content = gameObject.Descendants().First(x => x.name == "Content");
            _contentGridLayoutGroup = _content.GetComponent<GridLayoutGroup>();
            ResetTabItems();
            CategoryModel.Categories.ObserveAdd().Subscribe(e => CreateTabItem(e.Index, e.Value)).AddTo(this);
            CategoryModel.UpdateTabPosition.AsObservable().Subscribe(_ => UpdateToSelectedTab()).AddTo(this);
        }
        
        private void Start()
        {
            UpdateTabItemWidth();
        }

        private void CreateTabItem(int index, Category category)
        {
            var obj = Instantiate(Resources.Load<GameObject>("Prefabs/TabItem"));
            obj.AddComponent<CategoryItemPresenter>();
            obj.transform.SetParent(_content.transform);
            obj.transform.localScale = Vector3.one;
            var presenter = obj.GetComponent<CategoryItemPresenter>();
            // AddComponent runs the presenter's Awake on an active object, so its subscription
            // already exists and this assignment updates the label and icon.
            presenter.Category.Value = category;
            UpdateTabItemWidth();
        }
      
        private void ResetTabItems()
        {
            foreach (Transform child in _content.transform) Destroy(child.gameObject);
        }

        private void UpdateTabItemWidth()
        {
            _contentGridLayoutGroup.cellSize = new Vector2(AppConfig.TabWidth(_canvasRectTransform), _contentGridLayoutGroup.cellSize.y);
        }

        private void UpdateToSelectedTab()
        { 
            var tabCount = CategoryModel.Categories.Count;
            var screenWidth = _canvasRectTransform.rect.width;
            var cellWidth = _contentGridLayoutGroup.cellSize.x;
            // This reads the current cell width, so it depends on UpdateTabItemWidth having run
            // first.
            _scrollRect.horizontalNormalizedPosition =ScrollRectUtils.CenterNormalizedPosition(tabCount, screenWidth, cellWidth, CategoryModel.SelectedIndex.Value);
        }
    }
}
