using UnityEngine;

/// <summary>
/// Lien profond : le payload chiffré (AES, Base64) donne le projet à ouvrir. La clé vient des
/// réglages du poste ; sans clé, aucun lien n'est ouvert.
/// </summary>
public class SecurePayload : MonoBehaviour
{
    public savePHP scriptSave;
    public string cle;

    public void DecryptPayload(string payload)
    {
        if (string.IsNullOrEmpty(payload) || string.IsNullOrEmpty(cle))
        {
            return;
        }
        // ParseQueryString rend les '+' du Base64 en espaces.
        string texte = accueil.DecryptAES(payload.Replace(' ', '+'), cle);
        LienProjet lien = JsonUtility.FromJson<LienProjet>(texte);
        scriptSave.ouvreProjetDirect(lien.id_projet, lien.id_parent, lien.code);
    }
}
