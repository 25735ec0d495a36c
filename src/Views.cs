/*
 * Empty component, so adding it also adds a CanvasGroup.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class Views : MonoBehaviour
{
}
