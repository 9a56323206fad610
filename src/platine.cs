using UnityEngine;

/// <summary>
/// Platine au pied d'un poteau (ou scellement quand elle est masquée). Seuls ses enfants sont
/// masqués, pour que FindObjectsOfType la trouve encore.
/// </summary>
public class platine : MonoBehaviour
{
    void Start()
    {
        masquePlatine(Global.bPlatine);
    }

    public void masquePlatine(bool bAfficher)
    {
        foreach (Transform enfant in transform)
        {
            enfant.gameObject.SetActive(bAfficher);
        }
    }
}
