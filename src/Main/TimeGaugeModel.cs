/*
 * Static gauge state: Seconds starting at 0, a fixed MaxSeconds of 3, and IsActive starting false.
 */
using UniRx;

namespace Main
{
	public class TimeGaugeModel
    {
        public static readonly int MaxSeconds = 3;
        public static FloatReactiveProperty Seconds = new FloatReactiveProperty(0);
        
        public static BoolReactiveProperty IsActive = new BoolReactiveProperty(false);
    }
}
