/*
 * Declares a MonoBehaviour with no members, so it adds no behaviour.
 */
using UnityEngine;
using SYLADOR;

public class slotCombLarger : MonoBehaviour
{
}
