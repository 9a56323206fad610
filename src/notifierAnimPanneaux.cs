/*
 * Gives UI events one method per named EMSimpleMotion animation on this object. Each method either
 * plays the motion forward or rewinds it, depending on its flag. Most play on true and rewind on
 * false, but lancerAnim rewinds on false, and lancerAnimAutres and lancerAnim3 rewind on true.
 * masquerEtape2 is the only method that resets motions, and it switches between two of them. The
 * component is looked up again on every call, so it must stay on the same GameObject.
 */
using UnityEngine;

public class notifierAnimPanneaux : MonoBehaviour {

	/// <summary>
	/// false rewinds "Motion1-off" and true plays it forward.
	/// </summary>
	public void lancerAnim(bool bEtat) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (!bEtat) {
			PanelReglages.RewindMotion("Motion1-off");
		} else {
			PanelReglages.PlayMotion("Motion1-off");
		}
	}

	/// <summary>
	/// Inverted: true rewinds "Motion2-on" and false plays it.
	/// </summary>
	public void lancerAnimAutres(bool bEtat) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bEtat) {
			PanelReglages.RewindMotion("Motion2-on");
		} else {
			PanelReglages.PlayMotion("Motion2-on");
		}
	}

	/// <summary>
	/// "Motion-1-off" is a different motion name from "Motion1-off" in lancerAnim, with a hyphen
	/// after "Motion".
	/// </summary>
	public void lancerAnimOff(bool bEtat) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bEtat) {
			PanelReglages.PlayMotion("Motion-1-off");
		} else {
			PanelReglages.RewindMotion("Motion-1-off");
		}
	}

    /// <summary>
    /// Both motions are reset before either plays, so the chosen one starts from its beginning
    /// whatever the previous call did.
    /// </summary>
    public void masquerEtape2(bool bMasquer)
    {
        EMSimpleMotion PanelReglages = gameObject.GetComponent<EMSimpleMotion>();
        PanelReglages.Reset("Motion2-retour");
        PanelReglages.Reset("Motion2-masquer");
        if (!bMasquer) {
            PanelReglages.PlayMotion("Motion2-retour");
        } else {
            PanelReglages.PlayMotion("Motion2-masquer");
        }
    }

    /// <summary>
    /// Works like lancerAnimOff, but on "Motion-2-off".
    /// </summary>
    public void lancerAnimOff2(bool bEtat) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bEtat) {
			PanelReglages.PlayMotion("Motion-2-off");
		} else {
			PanelReglages.RewindMotion("Motion-2-off");
		}
	}

	/// <summary>
	/// Inverted like lancerAnimAutres: true rewinds "Motion3-on".
	/// </summary>
	public void lancerAnim3(bool bEtat) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bEtat) {
			PanelReglages.RewindMotion("Motion3-on");
		} else {
			PanelReglages.PlayMotion("Motion3-on");
		}
	}

	/// <summary>
	/// This and the ouvrirPanneau methods below play their "MotionP" motion to open and rewind it
	/// to close.
	/// </summary>
	public void ouvrirPanneau11(bool bOuvrir) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bOuvrir) {
			PanelReglages.PlayMotion("MotionP1-1");
		} else {
			PanelReglages.RewindMotion("MotionP1-1");
		}
	}

	public void ouvrirPanneau12(bool bOuvrir) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bOuvrir) {
			PanelReglages.PlayMotion("MotionP1-2");
		} else {
			PanelReglages.RewindMotion("MotionP1-2");
		}
	}

	public void ouvrirPanneau13(bool bOuvrir) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bOuvrir) {
			PanelReglages.PlayMotion("MotionP1-3");
		} else {
			PanelReglages.RewindMotion("MotionP1-3");
		}
	}

	public void ouvrirPanneau21(bool bOuvrir) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bOuvrir) {
			PanelReglages.PlayMotion("MotionP2-1");
		} else {
			PanelReglages.RewindMotion("MotionP2-1");
		}
	}

	public void ouvrirPanneau31(bool bOuvrir) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bOuvrir) {
			PanelReglages.PlayMotion("MotionP3-1");
		} else {
			PanelReglages.RewindMotion("MotionP3-1");
		}
	}

	public void ouvrirPanneau41(bool bOuvrir) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bOuvrir) {
			PanelReglages.PlayMotion("MotionP4-1");
		} else {
			PanelReglages.RewindMotion("MotionP4-1");
		}
	}

	public void ouvrirPanneau51(bool bOuvrir) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bOuvrir) {
			PanelReglages.PlayMotion("MotionP5-1");
		} else {
			PanelReglages.RewindMotion("MotionP5-1");
		}
	}

	public void ouvrirPanneau61(bool bOuvrir) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bOuvrir) {
			PanelReglages.PlayMotion("MotionP6-1");
		} else {
			PanelReglages.RewindMotion("MotionP6-1");
		}
	}

	public void ouvrirPanneau71(bool bOuvrir) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bOuvrir) {
			PanelReglages.PlayMotion("MotionP7-1");
		} else {
			PanelReglages.RewindMotion("MotionP7-1");
		}
	}



	/// <summary>
	/// Works in the same way as the other ouvrirPanneau methods, for "MotionP3-3".
	/// </summary>
	public void ouvrirPanneau33(bool bOuvrir) {
		EMSimpleMotion PanelReglages=gameObject.GetComponent<EMSimpleMotion>();
		if (bOuvrir) {
			PanelReglages.PlayMotion("MotionP3-3");
		} else {
			PanelReglages.RewindMotion("MotionP3-3");
		}
	}

}
