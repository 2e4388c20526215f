/*
 * Static list of the cards currently offered in the deck area.
 */
using UniRx;
using Common;

namespace SelectCard
{
    public class DeckCardModel
    {
        public static ReactiveCollection<Card> Cards = new ReactiveCollection<Card>();
    }
}
