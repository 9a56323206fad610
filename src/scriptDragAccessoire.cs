using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Icône d'accessoire à glisser sur un capteur (capteurAccessoire) d'une palissade ou d'un
/// fronton. Au lâcher, l'accessoire est ajouté à la ligne du capteur marqué.
/// </summary>
public class scriptDragAccessoire : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public string nomAccessoire;
    public palissade palissadeHaut;
    public palissade palissadeBas;
    public fronton frontonGauche;
    public fronton frontonDroite;

    // accessoirePMR2m, accessoirePortail3m... selon le nom de l'icône et la taille.
    public void changeTailleAccessoire(int taille)
    {
        nomAccessoire = "accessoire" + gameObject.name.Replace("DragInsertAccessoire", "") + taille + "m";
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Global.bDragAccessoire = true;
        Global.bDragAccessoireLache = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GameObject capteur = Global.CapteurReceptionAccessoire;
        Global.bDragAccessoire = false;
        Global.bDragAccessoireLache = true;
        if (capteur == null)
        {
            return;
        }
        int indiceBloc = capteur.GetComponent<capteurAccessoire>().getIndiceBloc();
        string nomConteneur = capteur.transform.parent.parent.name;
        if (nomConteneur.Contains("Gauche"))
        {
            frontonGauche.ajoutAccessoire(nomAccessoire, indiceBloc);
        }
        else if (nomConteneur.Contains("Droite"))
        {
            frontonDroite.ajoutAccessoire(nomAccessoire, indiceBloc);
        }
        else if (nomConteneur.Contains("Bas"))
        {
            palissadeBas.ajoutAccessoire(nomAccessoire, indiceBloc);
        }
        else
        {
            palissadeHaut.ajoutAccessoire(nomAccessoire, indiceBloc);
        }
    }
}
