/*
 * Empty component that marks the object whose children are the post's attachment variants.
 */
using UnityEngine;

public class poteauAttaches : MonoBehaviour
{
}
