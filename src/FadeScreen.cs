/*
 * Triggers the fade-out animation on request and, once the fade reports completion, loads the next
 * scene in build order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeScreen : MonoBehaviour
{
    [SerializeField] private Animator _animator;

    private void Update()
    {}

    public void FadeOut()
    {
        _animator.SetTrigger("Fadeout");
    }

    public void OnFadeComplete()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
