/*
 * Mirrors the attached object by negating one local scale component, chosen by axisMode (X by
 * default), once at Start.
 */
using UnityEngine;

namespace talvirel {
    public class MPMPScaleFlip : MonoBehaviour {

        public enum Axis { X, Y, Z };

        public Axis axisMode = new Axis();

        Transform _t;

        void Start () {
            DoFlip ();
        }

        /// <summary>
        /// Each call flips again, so two calls restore the scale; for example, axis X turns scale
        /// (2,1,1) into (-2,1,1).
        /// </summary>
        public void DoFlip(){

        _t = gameObject.transform;

            switch (axisMode) {
            case Axis.X :
                    _t.localScale = new Vector3 (_t.localScale.x * -1, _t.localScale.y, _t.localScale.z);
                    break;

            case Axis.Y :
                _t.localScale = new Vector3 (_t.localScale.x, _t.localScale.y * -1, _t.localScale.z);
                break;

            case Axis.Z :
                _t.localScale = new Vector3 (_t.localScale.x, _t.localScale.y, _t.localScale.z * -1);
                break;

            }
        }
    }
}
