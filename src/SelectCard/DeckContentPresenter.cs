/*
 * Keeps the big-card row in step with BigCardModel.Cards. An add creates a selected CardUI at the
 * same child index and scales it in. A reset destroys every child. A removal shrinks the outgoing
 * card while each later card slides to the position of the slot before it. Those target positions
 * come from the children of the Background object.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Common;
using Settings;
using DG.Tweening;
using Unity.Linq;

namespace SelectCard
{
    public class DeckContentPresenter : MonoBehaviour
    {
        private GridLayoutGroup _grid;
        private GameObject _content;
        private GameObject _background;

        private Sequence _sequence = null;


        private void Awake()
        {
            _content = this.gameObject.Descendants().Where(x => x.name == "Content").First();
            _grid = _content.GetComponent<GridLayoutGroup>();
            _background = this.gameObject.Descendants().Where(x => x.name == "Background").First();

            BigCardModel.Cards.ObserveAdd().Subscribe(e =>
            {
                this.CreateCard(e.Index, e.Value);
            }).AddTo(this);

            BigCardModel.Cards.ObserveRemove().Subscribe(e =>
            {
                DeleteCard(e.Index);
            }).AddTo(this);

            BigCardModel.Cards.ObserveReset().Subscribe(_ =>
            {
                ResetCard();
            }).AddTo(this);
        }

        private void CreateCard(int index, Card card)
        {
            GameObject instObj = Instantiate(Resources.Load<GameObject>("Prefabs/CardUI"));
            instObj.AddComponent<CardPresenter>();

            instObj.GetComponent<CardPresenter>().SetAttribute(card, _content.transform, isSelectedCard: true);
            // Matching the sibling index to the list index is what lets CardPresenter.RemoveCard
            // map a child back to its list entry.
            instObj.transform.SetSiblingIndex(index);
            instObj.transform.localScale = Vector2.zero;

            instObj.transform.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack);
        }

        private void DeleteCard(int index)
        {
            //アニメーション中に削除されたら、前のアニメーションを完了させる
            if(_sequence != null) { _sequence.Complete(); }

            _sequence = DOTween.Sequence();

            //DOMoveする前に_gridを無効化する。ここを無効化しないと正常な表示にならない。
            _grid.enabled = false;

            // Every tween is inserted at time 0, so the shrink and all the slides run together
            // over 0.2 seconds.
            _sequence.Insert(0, _content.transform.GetChild(index).DOScale(Vector2.zero, 0.2f));

            for (int i = 0; i < _content.transform.childCount; i++)
            {
                // Only cards after the removed one move, and card i goes to slot i-1. Example:
                // removing index 1 of 4 moves children 2 and 3 to slots 1 and 2.
                if (i <= index) { continue; }

                _sequence.Insert(0, _content.transform.GetChild(i).DOMove(_background.transform.GetChild(i - 1).position, 0.2f));
            }

            //削除してからOnCompleteで破棄する。これしておかないと、DOMoveがtargetがNullになってしまう
            _sequence.OnComplete(() =>
            {
                // DestroyImmediate takes the child out at once, so the grid lays out only the
                // remaining cards when it is enabled again.
                DestroyImmediate(_content.transform.GetChild(index).gameObject);
                _grid.enabled = true;
            });
        }

        private void ResetCard()
        {
            // ToList copies the children first, because DestroyImmediate changes the child list
            // during the loop.
            foreach (Transform child in _content.transform.Cast<Transform>().ToList())
            {
                DestroyImmediate(child.gameObject);
            }
        }
    }
}
