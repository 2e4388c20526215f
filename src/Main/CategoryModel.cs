/*
 * Static category list, a signal for repositioning tabs, and SelectedIndex starting at -1, outside
 * any valid list index.
 */
using UniRx;
using Common;

namespace Main
{
	public class CategoryModel
    {
        public static ReactiveCollection<Category> Categories = new ReactiveCollection<Category>();
        public static IntReactiveProperty SelectedIndex = new IntReactiveProperty(-1);
        public static Subject<Unit> UpdateTabPosition = new Subject<Unit>();
    }
}
