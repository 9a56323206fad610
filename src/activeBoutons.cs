using UnityEngine;
using UnityEngine.UI;

public class activeBoutons : MonoBehaviour
{
    public Text textePF;
    public Text texteLongueurPF;
    public Text texteLargeurPF;
    public Text texteLongueurPFm;
    public Text texteLargeurPFm;
    public InputField inputLongueurPF;
    public InputField inputLargeurPF;
    public Text texteQuartOuDemi;
    public Toggle ToggleQuartOuDemiDemi;
    public Toggle ToggleQuartOuDemiQuart;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void switchActivePF(bool bEtat)
    {
        Color colorOrange = new Color(1, 1, 1, 1);
        Color colorGris = new Color(200f/255f, 200f / 255f, 200f / 255f, 0.5f);
        if (bEtat)
        {
            colorOrange = new Color(200f / 255f, 200f / 255f, 200f / 255f, 0.5f);
            colorGris = new Color(1, 1, 1, 1);
        }
        textePF.color = colorOrange;
        texteLongueurPF.color = colorOrange;
        texteLargeurPF.color = colorOrange;
        texteLongueurPFm.color = colorOrange;
        texteLargeurPFm.color = colorOrange;
        texteQuartOuDemi.color = colorGris;
        ToggleQuartOuDemiDemi.interactable = bEtat;
        ToggleQuartOuDemiQuart.interactable = bEtat;
        inputLongueurPF.interactable = !bEtat;
        inputLargeurPF.interactable = !bEtat;    
    }
}
