/*
 * Mirrors the shared deck card list into the scroll content. Each added card spawns a card UI
 * under the content, and a reset destroys every existing child.
 */
using System.Linq;
using Common;
using UniRx;
using UnityEngine;
using Unity.Linq;
using DG.Tweening;

namespace Main
{
    public class DeckCardPresenter : MonoBehaviour
    {
        private RectTransform _content;
        
        private void Awake()
        {
            _content = gameObject.Descendants().First(x => x.name == "Content").GetComponent<RectTransform>();
            DeckCardModel.Cards.ObserveAdd().Subscribe(e => AddCard(e.Index, e.Value)).AddTo(this);
            DeckCardModel.Cards.ObserveReset().Subscribe(_ => ResetDeck()).AddTo(this);
        }

        private void AddCard(int index, Card card)
        {
            var cardObj = Instantiate(Resources.Load<GameObject>("Prefabs/CardUI"));
            cardObj.AddComponent<CardPresenter>();
            cardObj.GetComponent<CardPresenter>().SetAttributes(card, _content.transform, false);
            // Each add snaps the content to local Y -120 with zero duration, so the list position
            // resets after every card.
            _content.transform.DOLocalMoveY(-120f, 0f);
        }

        private void ResetDeck()
        {
            // Unity's Destroy takes effect at the end of the frame, so these children are still
            // present until then.
            foreach (Transform child in _content.transform) Destroy(child.gameObject);
        }
    }
}
