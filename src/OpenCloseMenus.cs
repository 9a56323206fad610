/*
 * Plays this menu's animation forward to open it or in reverse to close it, and makes its
 * CanvasGroup block raycasts only while it is open.
 */
using UnityEngine;

public class OpenCloseMenus : MonoBehaviour {

        private CanvasGroup canvasRaycast;

        // Use this for initialization
        void Start()
        {
            canvasRaycast =  gameObject.GetComponent<CanvasGroup>();
        }

        public void lancerAnim(bool bOuvrir) {
            if (bOuvrir)
            {
            GetComponent<Animation>().Play("AnimMenusDeroulants");
        }
            else
            {
                GetComponent<Animation>().Play("AnimMenusDeroulantsReverse");

            }

        // With no CanvasGroup on this object, only the animation changes and clicks are not
        // affected.
        if (canvasRaycast != null) canvasRaycast.blocksRaycasts = bOuvrir;
	}

}
