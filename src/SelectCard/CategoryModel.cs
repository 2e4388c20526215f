/*
 * Static tab-bar state: the category list, the selected category, and an update signal that makes
 * tabs recheck themselves and the tab strip scroll to the selection.
 */
using UniRx;
using Common;

namespace SelectCard
{
    public class CategoryModel
    {
        public static ReactiveCollection<Category> Categories = new ReactiveCollection<Category>();
        public static ReactiveProperty<Category> SelectedCategory = new ReactiveProperty<Category>();
        public static Subject<Unit> UpdateSubject = new Subject<Unit>();

        public static IObservable<Unit> UpdateObservable { get { return UpdateSubject; } }
    }
}
