/*
 * Empty component with no behaviour; it only gives objects a findable type.
 */
using UnityEngine;

public class grilleparefilet45 : MonoBehaviour
{
}
