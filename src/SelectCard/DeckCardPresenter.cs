/*
 * Mirrors DeckCardModel.Cards into the Content container. Each added card becomes a new CardUI
 * prefab set up as an unselected card, and a reset destroys every child.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using UniRx;
using Unity.Linq;
using Common;
using DG.Tweening;

namespace SelectCard
{
    public class DeckCardPresenter : MonoBehaviour
    {
        private GameObject _content;

        private void Awake()
        {
            _content = this.gameObject.Descendants().Where(x => x.name == "Content").First();

            DeckCardModel.Cards.ObserveAdd().Subscribe(e =>
            {
                AddCard(e.Index, e.Value);
            }).AddTo(this);

            DeckCardModel.Cards.ObserveReset().Subscribe(_ =>
            {
                ResetDeck();
            }).AddTo(this);
        }

        private void AddCard(int index, Card card)
        {
            // The presenter is added at runtime, so its Awake has already found its children by
            // the time SetAttribute is called.
            GameObject instObj = Instantiate(Resources.Load<GameObject>("Prefabs/CardUI"));
            instObj.AddComponent<CardPresenter>();

            instObj.GetComponent<CardPresenter>().SetAttribute(card, _content.transform, isSelectedCard: false);

            //追加したボタンはデフォルトでは下に表示されるので、ちょっと上に持ってくる
            _content.transform.DOLocalMoveY(-120.0f, 0.0f);
        }

        private void ResetDeck()
        {
            // Destroy takes effect at the end of the frame, so the children stay in place while
            // this loop walks them.
            foreach (Transform child in _content.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }
    }
}
