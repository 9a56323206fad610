/*
 * Empty component with no behaviour; it only gives objects a findable type.
 */
using UnityEngine;

public class pelouse : MonoBehaviour
{
}
