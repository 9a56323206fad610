/*
 * takeScreenshot hides the header, footer and panels, switches to a white background, shows the
 * cartouche and hands off to the main camera's takeScreenshot component. screen undoes this and
 * then, unless bProjectScreen is set, shows the alert for admins or the email alert for other
 * users.
 */
using UnityEngine;
using UnityEngine.UI;

public class screenshot : MonoBehaviour {

	public GameObject canvaHeader,canvaFooter,canvaPanneaux;
	public CanvasGroup canvaCartouche, PanneauAlertes;
	public GameObject AlerteScreen,AlerteScreenWebPlayer;
	public InputField inputEmail;
    public GameObject boutonFull,boutonScreen;
    public Global scriptGlobal;

	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	public void takeScreenshot(){
		canvaHeader.SetActive (false);
		canvaFooter.SetActive (false);
        canvaPanneaux.SetActive(false);

        // The white background and the visible cartouche are set before the capture call so that
        // they appear in the shot.
        Camera.main.backgroundColor = new Color(1f, 1f, 1f);

		canvaCartouche.alpha=1;
		Camera.main.GetComponent<takeScreenshot> ().TakeHiResShot ();
	}

	public void screen(bool bProjectScreen=false){
		canvaHeader.SetActive (true);
		canvaFooter.SetActive (true);
        canvaPanneaux.SetActive(true);
        
		canvaCartouche.alpha=0;
        PanneauAlertes.alpha = 1;
        PanneauAlertes.interactable = true;
        PanneauAlertes.blocksRaycasts = true;
        
        Camera.main.backgroundColor = new Color(0.451f, 0.686f, 0.835f);
        // A project screen skips both alerts. Non-admins also get focus placed on the email field.
        if (!bProjectScreen)
        {
            if (Global.bAdmin)
            {
                AlerteScreen.SetActive(true);
            }
            else
            {
                AlerteScreenWebPlayer.SetActive(true);
                inputEmail.Select();
            }
        }
        
		

    }
}
