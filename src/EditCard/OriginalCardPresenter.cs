/*
 * Mirrors EditCardModel.Cards as a grid of CardUI objects under the Content child. Start places a
 * create-card entry at sibling index 0, so the card at collection index i lives at sibling index
 * i+1. Adds instantiate a prefab at that slot and removals destroy the object there. Every count
 * change shows or hides a localized limit message and adjusts the grid's top padding against
 * AppConfig.MaxOriginal.
 */
using DG.Tweening;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Unity.Linq;
using Common;

namespace EditCard
{
    public class OriginalCardPresenter : MonoBehaviour
    {
        GameObject _content;
        GridLayoutGroup _contentLayoutGroup;
        Text _text;

        void Awake()
        {
            _content            = gameObject.Descendants().First(x => x.name == "Content");
            _contentLayoutGroup = gameObject.Descendants().First(x => x.name == "Content").GetComponent<GridLayoutGroup>();
            _text               = gameObject.Descendants().First(x => x.name == "Text").GetComponent<Text>();

            EditCardModel.Cards.ObserveAdd()
                .Subscribe(e => CreateCard(e.Index, e.Value))
                .AddTo(this);
            EditCardModel.Cards.ObserveReset()
                .Subscribe(_ => ResetCard())
                .AddTo(this);
            EditCardModel.Cards.ObserveRemove()
                .Subscribe(e => DeleteCard(e.Index, e.Value))
                .AddTo(this);
            EditCardModel.Cards.ObserveCountChanged ()
                .Subscribe(_ => CheckMaxOriginal())
                .AddTo(this);
        }

        void Start ()
        {
            // A zero-duration tween that puts Content back at local y 0.
            _content.transform.DOLocalMoveY(0,0);
            AddCreateCard();
            CheckMaxOriginal();
        }

        void CreateCard (int index, Card card)
        {
            var prefab = (GameObject)Instantiate(Resources.Load("Prefabs/CardUI"));
            prefab.AddComponent<CardPresenter>();
            prefab.GetComponent<CardPresenter>().SetAttribute(card, _content.transform);
            // The +1 skips the create entry: a card inserted at index 0 becomes sibling 1.
            prefab.transform.SetSiblingIndex(index + 1);

            // Only a freshly created card landing at the front pops in. The flag is cleared so
            // later inserts appear without animation.
            if (index == 0 && EditCardModel.IsCardCreated) {
                EditCardModel.IsCardCreated = false;
                prefab.transform.localScale = Vector2.zero;
                prefab.transform.DOScale (Vector2.one, 0.2f).SetEase(Ease.OutBack);
            }
        }

        void AddCreateCard()
        {
            var prefab = (GameObject)Instantiate(Resources.Load("Prefabs/CardUI"));
            prefab.AddComponent<CreateCardPresenter>();
            prefab.GetComponent<RectTransform>().SetParent(_content.transform);
            prefab.GetComponent<RectTransform>().localScale = Vector3.one;
            prefab.transform.SetAsFirstSibling();
        }

        static void ResetCard()
        {
        }

        void DeleteCard (int index, Card card)
        {
            // Uses the same +1 offset as CreateCard, e.g. removing model index 2 destroys sibling
            // 3. DestroyImmediate detaches the child at once, so the sibling indices match the
            // model again before the next event.
            foreach (Transform content in _content.transform) {
                if (content.GetSiblingIndex() == index + 1) {
                    DestroyImmediate(content.gameObject);
                    break;
                }
            }
        }

        void CheckMaxOriginal()
        {
            // Reaching or passing the limit shows the message and raises top padding from 20 to
            // 40. Dropping below it hides the message and restores 20.
            var isMax = (EditCardModel.Cards.Count >= AppConfig.MaxOriginal);
            if (isMax) {
                _text.gameObject.SetActive(true);
                // The limit is supplied as the format argument of the localized string.
                _text.text = string.Format(LocalizeManager.Instance.Localize("overMaxNumOfOriginal"), AppConfig.MaxOriginal);
                _contentLayoutGroup.padding.top = 40;
            }
            else {
                _text.gameObject.SetActive(false);
                _contentLayoutGroup.padding.top = 20;
            }

        }
    }
}
