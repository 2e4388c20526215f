/*
 * Static state shared by the card views and the delete dialog: the dialog's current step and the
 * card it targets.
 */
using Common;
using UniRx;

namespace EditCard
{
    public class DeleteConfirmationModel
    {
        public static ReactiveProperty<State> State = new ReactiveProperty<State>();

        public static ReactiveProperty<Card> DeleteCard = new ReactiveProperty<Card>();
    }
}
