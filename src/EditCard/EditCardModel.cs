/*
 * Static card list for the edit scene; the add-card tile watches its count.
 */
using Common;
using UniRx;

namespace EditCard
{
    public class EditCardModel
    {
        public static ReactiveCollection<Card> Cards = new ReactiveCollection<Card>();

        public static bool IsCardCreated = false;
    }
}
