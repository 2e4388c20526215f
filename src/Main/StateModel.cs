/*
 * Holds the main screen's current State as one static reactive property.
 */
using UniRx;

namespace Main
{
	public class StateModel
    {
        public static ReactiveProperty<State> State = new ReactiveProperty<State>();
    }
}
