/*
 * At Start, passes the mesh filter and vrMode to MPMP.Set_VR_UV, then sets up vrCamera for that
 * mode.
 */
using UnityEngine;

namespace talvirel {
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class MPMP_VR_Setup :MonoBehaviour {


        public VRVideoMode vrMode = new VRVideoMode ();
		MeshFilter _meshf;

		public Camera vrCamera;

        void Start () {
            
			_meshf = GetComponent<MeshFilter>();

			MPMP.Set_VR_UV(_meshf, vrMode);

            UpdateCamera();
        }

        /// <summary>
        /// Does nothing without a camera. Otherwise it sets the viewport to the left, right, top or
        /// bottom half and limits culling to this object's layer; for example, layer 8 gives mask
        /// 256.
        /// </summary>
        public void UpdateCamera(){
			
			if (vrCamera == null)
				return;

			switch (vrMode) {

			case VRVideoMode.LEFT :
				vrCamera.rect = new Rect (0, 0, 0.5f, 1);
				break;

			case VRVideoMode.RIGHT :
				vrCamera.rect = new Rect (0.5f, 0, 0.5f, 1);
				break;

			case VRVideoMode.TOP :
				vrCamera.rect = new Rect (0, 0.5f, 1, 0.5f);
				break;

			case VRVideoMode.BOTTOM :
				vrCamera.rect = new Rect (0, 0, 1, 0.5f);
				break;
			}
		vrCamera.cullingMask = 1 << gameObject.layer;
        }
    }
}
