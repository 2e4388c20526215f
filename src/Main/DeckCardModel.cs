/*
 * Static reactive card list for the main screen's deck, shared by all readers.
 */
using Common;
using UniRx;
using UnityEngine;

namespace Main
{
    public class DeckCardModel
    {
        public static ReactiveCollection<Card> Cards = new ReactiveCollection<Card>();
    }
}
