/*
 * Holds the clicked accessory while the delete alert is open. lancerAlerte stores it, together
 * with its parent, name and index. Confirming removes its entry from the parent palissade or
 * fronton, destroys it and hides the panel. Cancelling only hides the panel.
 */
using UnityEngine;

/// <summary>
/// Alerte de suppression d'un accessoire (enfant 6 de PanelAlertes) : garde l'accessoire cliqué
/// jusqu'à la confirmation ou l'annulation.
/// </summary>
public class supprimeAccessoire : MonoBehaviour
{
    private GameObject accessoire;
    private GameObject palissadeParent;
    private string nomAccessoire;
    private int indexAccessoire;

    public void lancerAlerte(GameObject accessoire, GameObject palissadeParent, string nomAccessoire, int indexAccessoire)
    {
        this.accessoire = accessoire;
        this.palissadeParent = palissadeParent;
        this.nomAccessoire = nomAccessoire;
        this.indexAccessoire = indexAccessoire;
    }

    public void confirmerSuppression()
    {
        palissade pal = palissadeParent.GetComponent<palissade>();
        // A parent without a palissade component is treated as a fronton; confirming before
        // lancerAlerte has run leaves palissadeParent null and throws.
        if (pal != null)
        {
            pal.suppressionAccessoire(nomAccessoire, indexAccessoire);
        }
        else
        {
            palissadeParent.GetComponent<fronton>().suppressionAccessoire(nomAccessoire, indexAccessoire);
        }
        Destroy(accessoire);
        fermerAlerte();
    }

    public void annulerSuppression()
    {
        fermerAlerte();
    }

    private void fermerAlerte()
    {
        GameObject panneau = GameObject.Find("PanelAlertes");
        CanvasGroup alertes = panneau.GetComponent<CanvasGroup>();
        alertes.alpha = 0;
        alertes.interactable = false;
        alertes.blocksRaycasts = false;
        panneau.transform.GetChild(6).gameObject.SetActive(false);
    }
}
