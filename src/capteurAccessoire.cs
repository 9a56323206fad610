/*
 * Acts as a drop target for a dragged accessory. While Global.bDragAccessoire is set, a drag over
 * this object spawns a red preview box sized by Global.tailleAccessoireInsert and records this
 * object in Global.CapteurReceptionAccessoire. Dragging out or disabling the object removes both.
 */
using UnityEngine;

public class capteurAccessoire : MonoBehaviour
{
    public int indiceBloc = -1;
    public Material matVert;
    public Material matOrange;
    public Material matRouge;
    public bool rotatePlacedObject;
    private GameObject bloc;

    public void setIndiceBloc(int indice)
    {
        indiceBloc = indice;
    }

    public int getIndiceBloc()
    {
        return indiceBloc;
    }

    /// <summary>
    /// 0 uses matVert, 1 matOrange and 2 matRouge; any other value leaves the current material in
    /// place.
    /// </summary>
    public void setMaterial(int iMat)
    {
        switch (iMat)
        {
            case 0: {
                        this.transform.GetComponent<Renderer>().material = matVert;
                        break;
                    }
            case 1: {
                        this.transform.GetComponent<Renderer>().material = matOrange;
                        break;
                    }
            case 2: {
                        this.transform.GetComponent<Renderer>().material = matRouge;
                        break;
                    }
        }
    }

    void OnDragOver(GameObject draggedObject)
    {
        if (Global.bDragAccessoire)
        {
            bloc = (GameObject)Instantiate(Resources.Load("objets/utils/conteneurBoiteRouge"), this.gameObject.transform.position, this.gameObject.transform.rotation);
            int taille = Global.tailleAccessoireInsert;

            // The grandparent's name decides which axis the box stretches along. For Gauche or
            // Droite the size goes on z, e.g. taille 3 gives (0.5, 1, 3); otherwise it goes on x,
            // giving (3, 1, 0.5).
            if (this.gameObject.transform.parent.parent.name.Contains("Gauche") || this.gameObject.transform.parent.parent.name.Contains("Droite"))
            {
                bloc.transform.localScale = new Vector3(0.5f, 1, taille);
            }
            else
            {
                bloc.transform.localScale = new Vector3(taille, 1, 0.5f);
            }
            Global.CapteurReceptionAccessoire = this.gameObject;
        }
    }

    void OnDragOut(GameObject draggedObject)
    {
        // Also clears the dropped flag so the next drag starts fresh.
        if (Global.bDragAccessoireLache || Global.bDragAccessoire)
        {
            Global.bDragAccessoireLache = false;
            Destroy(bloc);
            Global.CapteurReceptionAccessoire = null;

        }
    }

    /// <summary>
    /// Cleans up without checking any flag, so the preview box and global reference don't outlive a
    /// disabled sensor.
    /// </summary>
    public void OnDisable()
    {
        Global.bDragAccessoireLache = false;
        Destroy(bloc);
        Global.CapteurReceptionAccessoire = null;
    }
}
