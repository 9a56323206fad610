/*
 * Component that holds only one public flag, bCoteGauche.
 */
using UnityEngine;

public class persoBut : MonoBehaviour
{
    public bool bCoteGauche;
}
