using UnityEngine;

namespace TouchScript.InputSources
{
    /// <summary>
    /// Class that describes whenever an object matches incoming TUIO object
    /// </summary>
    [System.Serializable]
    public class TuioObjectMapping
    {
        /// <summary>
        /// The TUIO id
        /// </summary>
        public int Id;

        /// <summary>
        /// The applied tag
        /// </summary>
        public string Tag;
    }
}
