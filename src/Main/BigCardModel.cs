/*
 * Static state for the main screen's enlarged cards, shared by every class that touches it. This
 * covers a collection of card GameObjects checked against MaxCards and a voice index. It also
 * holds subjects that callers push events into and expose as read-only IObservable properties.
 */
using UnityEngine;
using UniRx;
using Common;

namespace Main
{
	public class BigCardModel
    {
        public static bool IsMaxCards()
        {
            // True once three or more cards are held. Add does not check this, so callers must.
            return (Cards.Count >= MaxCards);
        }

        public static readonly int MaxCards = 3;

        public static Subject<Unit> SoundPlaySubject = new Subject<Unit>();
        public static IObservable<Unit> SoundPlayObservable { get { return SoundPlaySubject; } }

        public static ReactiveCollection<GameObject> Cards = new ReactiveCollection<GameObject>();

        public static IntReactiveProperty PlayingVoiceIndex = new IntReactiveProperty();

        public static Subject<Card> AddedCardSubject = new Subject<Card>();
        public static IObservable<Card> AddedCardObservable { get { return AddedCardSubject; } }

        public static Subject<GameObject> MovedCardSubject = new Subject<GameObject>();
        public static IObservable<GameObject> MovedCardObservable { get { return MovedCardSubject; } }

        public static Subject<GameObject> MovingCardSubject = new Subject<GameObject>();
        public static IObservable<GameObject> MovingCardObservable { get { return MovingCardSubject; } }

        public static void ClearCards()
        {
            // Removing from the front one at a time raises a remove event per card, whereas Clear
            // would raise a single reset.
            while (Cards.Count > 0) {
                Cards.RemoveAt (0);
            }
        }
    }
}
