/*
 * Lays out and animates the big cards held in BigCardModel.Cards and links them to voice playback,
 * acting only through subscriptions set up in Awake. Changes to the card list (add, move, remove,
 * reset) arrive as collection events and drive the scale and position tweens. Drag progress and
 * drag end from each card drive left-to-right reordering and removal when a card is dropped off
 * the tray. PlayCards loads the sound queue with every card in list order, and each removal from
 * that queue moves PlayingVoiceIndex on, so the card now speaking is shaken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Unity.Linq;

namespace Main
{
    public class BigCardPresenter : MonoBehaviour
    {
        /// <summary>
        /// Set by PlayCards and cleared by ResetPlayCards, so queue removals outside a play
        /// sequence, such as a single tapped card, do not move the voice index.
        /// </summary>
        private bool _isPlayCard;
        private RectTransform _trayRectTransform;

        /// <summary>
        /// Keyed by card count; each list gives the local offset of each slot, e.g. two cards sit
        /// at x -35 and 35. Only counts 1 to 3 have entries, so a lookup with any other count
        /// throws.
        /// </summary>
        private readonly Dictionary<int, List<Vector3>> _positionMap = new Dictionary<int, List<Vector3>>();

        private void Awake()
        {
            // First throws if no descendant is named Tray; this rect is the keep zone that
            // IsOnTrash tests against.
            _trayRectTransform = gameObject.Descendants().First(x => x.name == "Tray").GetComponent<RectTransform>();
            _positionMap[1] = new List<Vector3> {new Vector3(0.0f, 0.0f, 0.0f)};
            _positionMap[2] = new List<Vector3> {new Vector3(-35.0f, 0.0f, 0.0f), new Vector3(35.0f, 0.0f, 0.0f)};
            _positionMap[3] = new List<Vector3> {new Vector3(-70.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f),new Vector3(70.0f, 0.0f, 0.0f)};
            BigCardModel.SoundPlayObservable
                .Subscribe(_ => PlayCards())
                .AddTo(this);

            BigCardModel.AddedCardSubject
                .Subscribe(AddCard)
                .AddTo(this);
            BigCardModel.Cards
                .ObserveAdd()
                .Subscribe(e => CreateCard(e.Index, e.Value))
                .AddTo(this);
            BigCardModel.Cards
                .ObserveMove()
                .Subscribe(e => MoveCard(e.OldIndex, e.NewIndex, e.Value))
                .AddTo(this);
            BigCardModel.Cards
                .ObserveRemove()
                .Subscribe(e => RemoveCard(e.Index, e.Value))
                .AddTo(this);
            BigCardModel.Cards
                .ObserveReset()
                .Subscribe(_ => ResetCard())
                .AddTo(this);

            BigCardModel.MovedCardObservable
                .Subscribe(MovedCard)
                .AddTo(this);
            BigCardModel.MovingCardObservable
                .Subscribe(MovingCard)
                .AddTo(this);
            BigCardModel.PlayingVoiceIndex
                .Subscribe(ShakeWithVoice)
                .AddTo(this);

            // A removal from the sound queue moves the play sequence to the next card, and a reset
            // of the queue ends the sequence.
            SoundManager.Instance.CardQueue.ObserveRemove()
                .Subscribe(_ => MovePlayingVoiceIndex())
                .AddTo(this);
            SoundManager.Instance.CardQueue.ObserveReset()
                .Subscribe(_ => ResetPlayCards())
                .AddTo(this);
        }

        /// <summary>
        /// Outside Credits the new card replaces the sound queue, so only it is heard. In Credits
        /// the card is also made non-removable. Adding to Cards triggers CreateCard through the
        /// ObserveAdd subscription.
        /// </summary>
        private void AddCard(Card card)
        {
            if (StateModel.State.Value != State.Credits)
            {
                SoundManager.Instance.CardQueue.Clear();
                SoundManager.Instance.CardQueue.Add(card);
            }
            var newCard = Instantiate(Resources.Load<GameObject>("Prefabs/CardUI"));
            newCard.AddComponent<CardPresenter>();
            var isRemovable = StateModel.State.Value != State.Credits;
            newCard.GetComponent<CardPresenter>().SetAttributes(card, transform, isRemovable);
            BigCardModel.Cards.Add(newCard);
        }

        private void CreateCard(int index, GameObject cardGameObject)
        {
            // The card pops in from zero scale. It is placed directly in the last slot for the new
            // count, and UpdatePosition skips it. E.g. a third card lands at x 70 while the first
            // two slide to -70 and 0.
            cardGameObject.transform.localScale = Vector2.zero;
            cardGameObject.transform.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack);
            cardGameObject.GetComponent<RectTransform>().localPosition = _positionMap[BigCardModel.Cards.Count][BigCardModel.Cards.Count - 1];
            UpdatePosition(index);
        }

        private void MoveCard(int oldIndex, int newIndex, GameObject cardGameObject)
        {
            // After a swap made by MovingCard, the dragged card ends up at oldIndex whichever
            // branch ran, so skipping it leaves the card under the finger while its neighbour
            // slides into place.
            UpdatePosition(oldIndex);
            SoundManager.Instance.PlaySe("Click", 0.2f);
        }

        private void RemoveCard(int index, GameObject cardGameObject)
        {
            // By the time this runs the card has already left Cards, so the relayout after the
            // shrink uses the smaller count's slots.
            if (cardGameObject == null) return;
            cardGameObject.transform.DOScale(Vector2.zero, 0.2f).OnComplete(() =>
            {
                Destroy(cardGameObject);
                UpdatePosition();    
            });
        }

        private void ResetCard()
        {
            // Clearing Cards is not supported. Cards leave through RemoveAt so that each one gets
            // its shrink animation.
            throw new UnityException("reset should not be called. call remove");
        }

        /// <summary>
        /// The default of -1 matches no index, so every card moves. In Credits the duration is
        /// zero, so cards snap into place.
        /// </summary>
        private void UpdatePosition(int exceptIndex = -1)
        {
            for (var i = 0; i < BigCardModel.Cards.Count; i++)
            {
                if (i == exceptIndex) continue;
                var time = 0.2f;
                if (StateModel.State.Value == State.Credits) time = 0;
                BigCardModel.Cards[i].transform.DOLocalMove(_positionMap[BigCardModel.Cards.Count][i], time);
            }
        }

        /// <summary>
        /// Drop handling: off the tray the card is removed from the list, which triggers
        /// RemoveCard. Otherwise every card, including the dropped one, returns to its slot.
        /// </summary>
        private void MovedCard(GameObject gameObject)
        {
            gameObject.GetComponent<CardPresenter>().SetPuff(false);
            if (IsOnTrash(gameObject))
            {
                var index = BigCardModel.Cards.IndexOf(gameObject);
                BigCardModel.Cards.RemoveAt(index);
                SoundManager.Instance.PlaySe("Remove");
            }
            else
            {
                UpdatePosition();
            }
        }

        private void MovingCard(GameObject gameObject)
        {
            // Any drag stops playback. Inside the tray, DOKill(true) finishes running tweens and
            // the rotation is zeroed, so a card interrupted mid-shake is not left tilted.
            SoundManager.Instance.CardQueue.Clear();
            if (IsOnTrash(gameObject))
            {
                gameObject.GetComponent<CardPresenter>().SetPuff(true);
            }
            else
            {
                gameObject.GetComponent<CardPresenter>().SetPuff(false);
                gameObject.transform.DOKill(true);
                gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            gameObject.transform.SetAsLastSibling();
            var tempCount = BigCardModel.Cards.Count;
            // Bubble sort by world x, doing one adjacent Move per out-of-order pair. Each Move
            // triggers MoveCard. E.g. with A,B,C where A is dragged past B, the test at j=0 fails,
            // A's index is 0, and Move(1,0) puts B first.
            for (var i = tempCount - 1; i > 0; i--)
            {
                for (var j = 0; j < i; j++)
                {
                    if (BigCardModel.Cards[j].transform.position.x <= BigCardModel.Cards[j + 1].transform.position.x) continue;
                    // Looked up again on every pass because earlier moves change the dragged
                    // card's index.
                    var index = BigCardModel.Cards.IndexOf(gameObject);
                    if (index == j)
                    {
                        BigCardModel.Cards.Move(j + 1, j);
                    }
                    else
                    {
                        BigCardModel.Cards.Move(j, j + 1);
                    }
                }
            }
        }

        private void PlayCards()
        {
            SoundManager.Instance.CardQueue.Clear();
            _isPlayCard = true;
            foreach (var cardObject in BigCardModel.Cards)
            {
                SoundManager.Instance.CardQueue.Add(cardObject.GetComponent<CardPresenter>().GetCard());
            }
            // Index 0 shakes the first card straight away. Queue removals then step through the
            // rest.
            BigCardModel.PlayingVoiceIndex.Value = 0;
        }

        private void MovePlayingVoiceIndex()
        {
            if (!_isPlayCard) return;
            // An empty queue after a removal means the last card has finished. E.g. with three
            // cards, removals that leave 2 and 1 entries give index 1 and 2, and the removal that
            // leaves 0 resets the index to -1.
            if (SoundManager.Instance.CardQueue.Count == 0)
            {
                ResetPlayCards();
            }
            else
            {
                BigCardModel.PlayingVoiceIndex.Value++;
            }
        }

        private void ResetPlayCards()
        {
            _isPlayCard = false;
            BigCardModel.PlayingVoiceIndex.Value = -1;
        }

        private void ShakeWithVoice(int index)
        {
            // -1 means nothing is playing. Otherwise every card snaps to its slot, and
            // SetShake(false) stops the shake on all cards but the indexed one. An index past the
            // end shakes none.
            if (index == -1) return;
            for (var i = 0; i < BigCardModel.Cards.Count; i++)
            {
                BigCardModel.Cards[i].transform.localPosition = _positionMap[BigCardModel.Cards.Count][i];
                BigCardModel.Cards[i].GetComponent<CardPresenter>().SetShake(i == index);
            }
        }

        private bool IsOnTrash(GameObject cardGameObject)
        {
            // True when the card's screen centre lies anywhere outside the tray's screen rect, so
            // every area off the tray counts as trash.
            return !_trayRectTransform.GetScreenSpace().Contains(cardGameObject.GetComponent<RectTransform>().GetScreenSpaceCenter());
        }
    }
}
