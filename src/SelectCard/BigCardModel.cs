/*
 * Static shared state for the chosen big cards: a list with a limit of eight, checked by
 * IsMaxCards, and a save signal that presenters fire after adding or removing.
 */
using UniRx;
using Common;


namespace SelectCard
{
    public class BigCardModel
    {
        public static readonly int MaxCards = 8;
        public static ReactiveCollection<Card> Cards = new ReactiveCollection<Card>();
        public static Subject<Unit> SaveSubject = new Subject<Unit>();

        public static IObservable<Unit> SaveObservable { get { return SaveSubject; } }
        public static bool IsMaxCards()
        {
            return Cards.Count >= MaxCards;
        }
    }
}
