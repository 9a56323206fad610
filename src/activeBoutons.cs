/*
 * Switches which of two control groups can be used. switchActivePF(true) dims the PF texts to
 * translucent grey, locks inputLongueurPF and inputLargeurPF, and makes both QuartOuDemi toggles
 * interactable with their label in full white; false does the reverse.
 */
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
        // The starting colours are the bEtat false case, and the branch below swaps them: grey is
        // 200/255 per channel at half alpha.
        Color colorPF = new Color(1, 1, 1, 1);
        Color colorQuartOuDemi = new Color(200f/255f, 200f / 255f, 200f / 255f, 0.5f);
        if (bEtat)
        {
            colorPF = new Color(200f / 255f, 200f / 255f, 200f / 255f, 0.5f);
            colorQuartOuDemi = new Color(1, 1, 1, 1);
        }
        textePF.color = colorPF;
        texteLongueurPF.color = colorPF;
        texteLargeurPF.color = colorPF;
        texteLongueurPFm.color = colorPF;
        texteLargeurPFm.color = colorPF;
        texteQuartOuDemi.color = colorQuartOuDemi;
        ToggleQuartOuDemiDemi.interactable = bEtat;
        ToggleQuartOuDemiQuart.interactable = bEtat;
        inputLongueurPF.interactable = !bEtat;
        inputLargeurPF.interactable = !bEtat;    
    }
}
