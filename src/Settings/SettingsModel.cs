/*
 * Static settings state: the deck-only flag, which defaults to true, whether the language chooser
 * is open, and the signal that triggers saving.
 */
using UniRx;
using Common;

namespace Settings
{
    public class SettingsModel
    {
        public static BoolReactiveProperty IsOnlyDeck = new BoolReactiveProperty(true);
        public static BoolReactiveProperty IsChoosingLanguage = new BoolReactiveProperty(false);
        public static Subject<Unit> SaveSubject = new Subject<Unit>();
        public static IObservable<Unit> SaveObservable { get { return SaveSubject; } }
    }
}
