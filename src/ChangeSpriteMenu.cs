/*
 * Swaps the Image's override sprite between frames 1 (ouvrirMenu) and 0 (fermerMenu) of a sprite
 * sheet loaded from Resources. The sheet is the etape2 one if the GameObject's name contains "2",
 * otherwise the etape3 one. Start loads it, and ouvrirMenu loads it again if it is still null.
 */
using UnityEngine;

public class ChangeSpriteMenu : MonoBehaviour
{
    private Sprite menu2;
    private Sprite[] sprites;
    // Start is called before the first frame update
    void Start()
    {
        if(gameObject.name.Contains("2"))
        {
            sprites = Resources.LoadAll<Sprite>("UI/footer/footer-etape2-all-536x226");
        }
        else
        {
            sprites = Resources.LoadAll<Sprite>("UI/footer/footer-etape3-all-526x226");
        }

    }
    public void ouvrirMenu()
    {
        if (sprites == null)
        {
            if (gameObject.name.Contains("2"))
            {
                sprites = Resources.LoadAll<Sprite>("UI/footer/footer-etape2-all-536x226");
            }
            else
            {
                sprites = Resources.LoadAll<Sprite>("UI/footer/footer-etape3-all-526x226");
            }
        }
        gameObject.GetComponent<UnityEngine.UI.Image>().overrideSprite = sprites[1];
    }
    public void fermerMenu()
    {
        gameObject.GetComponent<UnityEngine.UI.Image>().overrideSprite = sprites[0];
    }
}
