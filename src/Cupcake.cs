/*
 * Fires the Appear animation trigger on request, and starts the scene fade-out when the animation
 * reports its end.
 */
using UnityEngine;

public class Cupcake : MonoBehaviour
{
    [SerializeField] private Animator animator;

    public void Appear()
    {
        animator.SetTrigger("Appear");
    }

    public void OnAnimationEnd()
    {
        FindObjectOfType<FadeScreen>().FadeOut();
    }
}
