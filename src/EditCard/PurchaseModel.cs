/*
 * Static flag that shows or hides the multiplication question before a purchase.
 */
using UniRx;

namespace EditCard
{
    public class PurchaseModel
    {
        public static ReactiveProperty<bool> IsCalculatorEnabled = new ReactiveProperty<bool>();
    }
}
